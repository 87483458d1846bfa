/*
 * Stacks two labels, one above the other, and links them to bindable properties. The over label
 * shows OverText in bold, the under label shows UnderText, and both take TextColor. Each property
 * can be set from XAML, from code or by a binding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextOverUnder : ContentView
	{
		/// <summary>
		/// The default values are shown until the property is set.
		/// </summary>
		public static readonly BindableProperty OverTextProperty = BindableProperty.Create("OverText", typeof(string), typeof(TextOverUnder), "99");
		public string OverText { get => (string)GetValue(OverTextProperty); set => SetValue(OverTextProperty, value); }
		public static readonly BindableProperty UnderTextProperty = BindableProperty.Create("UnderText", typeof(string), typeof(TextOverUnder), "OVR");
		public string UnderText { get => (string)GetValue(UnderTextProperty); set => SetValue(UnderTextProperty, value); }
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(TextOverUnder), Color.Black);
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public TextOverUnder()
		{ InitializeComponent();
			// Each binding's source is this control, so the labels follow its own properties
			// whatever BindingContext is inherited.
			lblOver.SetBinding(Label.TextProperty, new Binding("OverText", source: this));
			lblUnder.SetBinding(Label.TextProperty, new Binding("UnderText", source: this));
			lblOver.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: this));
			lblUnder.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: this));
			lblOver.FontAttributes = FontAttributes.Bold;
		}
	}
}
