/*
 * Shows a titled text entry inside a frame, using colours from the user's theme. It can swap the
 * title for an error message and later restore it. It also lets game-controller navigation select
 * it, which sets a border colour, and focus it. Losing focus calls the OnUnfocused callback.
 */
using LANTALIO.Control;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextField : ContentView, IGameController
	{
		public Action OnUnfocused { get; set; }
		public string Text { get => entry.Text; set => entry.Text = value; }
		private string OriginalText { get; set; }
		public TextField()
		{ InitializeComponent(); Constructor();
			// An empty OriginalText means that no title has been saved yet.
			OriginalText = "";
			entry.Unfocused += Entry_Unfocused;
		}
		void Constructor() {
			frame.BackgroundColor = Controller.UserConfig.Theme.ChipBackgroundColor;
			entry.FontSize = 13;
			entry.Margin = 0;
		}
		private void Entry_Unfocused(object sender, FocusEventArgs e)
		{
			OnUnfocused?.Invoke();
		}
		public void Build(string title)
		{
			lblTitle.Text = title;
			lblTitle.IsVisible = true;
			// With an empty title, the label stays visible but loses its padding and margin, so it
			// takes almost no space.
			if (title == "")
			{
				lblTitle.Padding = 0;
				lblTitle.Margin = 0;
			}
		}
		public void SetColors()
		{
			frame.BackgroundColor = Controller.UserConfig.Theme.ChipBackgroundColor;
			entry.BackgroundColor = Controller.UserConfig.Theme.ChipBackgroundColor;
		}
		public void SetError(bool error)
		{
			lblTitle.TextColor = error ? Color.Red : Color.Gray;
			// This restores the saved title only if SetErrorText stored one. OriginalText is never
			// reset, so it keeps the first title it saved.
			if (error == false && OriginalText != "")
			{
				lblTitle.Text = OriginalText;
			}
		}
		public void SetErrorText(string text)
		{
			// The title is saved only on the first error. For example, going from "Name" to
			// "Required" to "Too long" still restores "Name" when SetError(false) is called.
			if (OriginalText == "")
			{ OriginalText = lblTitle.Text; }
			lblTitle.Text = text;
		}
		public bool IsEmpty()
		{
			// Returns true for null, for "" and for whitespace-only text such as "  ".
			return (string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text));
		}
		public void SetMargin(Thickness thickness)
		{
			frame.Margin = thickness;
		}
		public Entry GetEntry()
		{
			return entry;
		}
		public void GCButtonA()
		{
			entry.Focus();
		}
		public bool _GCSelected { get; set; }
		public bool GCSelected
		{
			get
			{
				return _GCSelected;
			}
			set
			{
				_GCSelected = value;
				// Setting the flag also updates the border colour.
				if(value) GCOnSelect(); else GCOnUnselect();
			}
		}
		/// <summary>
		/// The field is selectable only while it is visible, and assigned values are ignored.
		/// </summary>
		public bool GCIsSelectable { get => this.IsVisible; set { } }
		public void GCOnSelect()
		{
			frame.BorderColor = Controller.Theme.MainTextColor;
		}
		public void GCOnUnselect()
		{
			frame.BorderColor = Color.Transparent;
		}
		public void SetPassword()
		{
			entry.IsPassword = true;
		}
	}
}
