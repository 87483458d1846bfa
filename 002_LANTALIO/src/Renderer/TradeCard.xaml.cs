/*
 * A trade-screen card that shows a player with contract figures, a draft pick, an "add"
 * placeholder or nothing at all. Callers choose the state with SetPlayer (string, player or pick
 * overload), SetAdd or SetEmpty, and these also set GCIsSelectable. The press and long-press
 * gestures wired in the constructor send an array of Player, Pick and Identifier to callbacks
 * registered through SetPress and SetLongPress. SetRetention rebuilds the salary and cap-hit text
 * from the loaded Player. Setting GCSelected changes only the border color.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Hockey_Legacy_2.Model;

using LANTALIO.Control;

namespace LANTALIO.Renderer
{
	public partial class TradeCard : ContentView, IGameController
	{
		public Player Player { get; set; }
		public Pick Pick { get; set; }
		public int Identifier { get; set; }
		private Action<Object> Action { get; set; }
		private Action<Object> OnPress { get; set; }
		public float Retention { get; private set; }
		private Action OnClick { get; set; }

		public bool _GCSelected { get; set; }
		/// <summary>
		/// The setter stores the flag, then recolors the border; on unselect the color depends on
		/// GCIsSelectable, so an empty card returns to transparent rather than the separator color.
		/// </summary>
		public bool GCSelected
		{
			get { return _GCSelected; }
			set
			{
				_GCSelected = value;
				if (value) GCOnSelect(); else GCOnUnselect();
			}
		}

		public bool GCIsSelectable { get; set; }

		public TradeCard()
		{
			InitializeComponent();
			lblOverall.TextColor = Controller.Theme.LightTextColor;
			lblName.TextColor = Controller.Theme.LightTextColor;
			lblDesc.TextColor = Controller.Theme.LightTextColor;
			lblInterest.TextColor = Controller.Theme.LightTextColor;
			lblSalary.TextColor = Controller.Theme.LightTextColor;
			lblCapHit.TextColor = Controller.Theme.LightTextColor;
			lblAdd.TextColor = Controller.Theme.LightTextColor;
			// The cap-hit label shows only when a game config exists and its salary cap is on.
			lblCapHit.IsVisible = League.GameConfig != null && League.GameConfig.SalaryCap;

			LayoutFactory.SetLongPress(content, LongPressEvent);
			// A short press does nothing on a non-selectable card. Its payload has the same order
			// as the long press, and either Player or Pick may be null depending on the card's
			// state.
			LayoutFactory.SetPress(content, delegate {
				if (GCIsSelectable) OnPress?.Invoke(new Object[] { Player, Pick, Identifier });
			});
		}

		/// <summary>
		/// Sets only the labels and the visible container; Player, Pick, Retention and the name
		/// color are left as they were.
		/// </summary>
		public void SetPlayer(String overall, String name, String desc, String salary)
		{
			GCIsSelectable = true;
			lblOverall.Text = overall;
			lblName.Text = name;
			lblDesc.Text = desc;
			lblSalary.Text = salary;
			playerContainer.IsVisible = true;
			emptyContainer.IsVisible = false;
			content.BackgroundColor = Controller.Theme.ItemColor;
			content.BorderColor = Controller.Theme.SeparatorColor;
		}

		public void SetPlayer(Player p)
		{
			GCIsSelectable = true;
			ClearNameColor();
			Player = p;
			Pick = null;
			// Retention is reset just before the check, so the full salary and cap hit are shown
			// here; a reduced figure comes from a later SetRetention call.
			Retention = 0;
			lblOverall.Text = p.Overall.ToString();
			lblName.Text = p.FirstName + " " + p.LastName;
			lblDesc.Text = p.GetPositionString() + " " + p.GetAge().ToString() + " years old";
			if (Retention == 0)
			{
				lblSalary.Text = Player.GetLenght().ToString() + "x" + Conv.ToString(Player.GetSalary());
				lblCapHit.Text = Conv.ToString(Player.GetRemainingCapHit());
			}
			else // display salary lower due to retained salary
			{
				int salary = Convert.ToInt32(Player.GetSalary() * (1-Retention));
				lblSalary.Text = Player.GetLenght().ToString() + "x" + Conv.ToString(salary) + " (" + Convert.ToInt16(100 * Retention).ToString() + "%)";
				lblCapHit.Text = Conv.ToString(Convert.ToInt32(Player.GetRemainingCapHit() * (1 - Retention))) + " (" + Convert.ToInt16(100 * Retention).ToString() + "%)";
			}
			
			playerContainer.IsVisible = true;
			emptyContainer.IsVisible = false;
			content.BackgroundColor = Controller.Theme.ItemColor;
			content.BorderColor = Controller.Theme.SeparatorColor;
		}

		private void LongPressEvent()
		{
			Action?.Invoke(new Object[] { Player, Pick, Identifier });
		}

		/// <summary>
		/// Pick is assigned last and Player cleared, so callbacks receive a null player with this
		/// pick.
		/// </summary>
		public void SetPlayer(Pick p)
		{
			GCIsSelectable = true;
			ClearNameColor();
			Retention = 0;
			lblOverall.Text = p.Round.ToString() + Controller.GetFullIntSuffix(p.Round, false);
			lblName.Text = p.Year.ToString() + " " + p.Round.ToString() + Controller.GetFullIntSuffix(p.Round, false) + " Round Pick";
			lblDesc.Text = "";
			lblCapHit.Text = "";
			// The salary slot shows the short city of the team from p.Original, looked up through
			// League.GetTeam.
			lblSalary.Text = League.GetTeam(p.Original).ShortCity;
			playerContainer.IsVisible = true;
			emptyContainer.IsVisible = false;
			content.BackgroundColor = Controller.Theme.ItemColor;
			content.BorderColor = Controller.Theme.SeparatorColor;
			Pick = p;
			Player = null;
		}

		/// <summary>
		/// percent is a fraction of the salary retained, and Player must be loaded because it is
		/// dereferenced. For example, a salary of 4000000 at 0.25 gives 3000000, and the label ends
		/// with " (25%)".
		/// </summary>
		public void SetRetention(float percent)
		{
			Retention = percent;

			if (percent == 0)
			{
				lblSalary.Text = Player.GetLenght().ToString() + "x" + Conv.ToString(Player.GetSalary());
				lblCapHit.Text = Conv.ToString(Player.GetRemainingCapHit());
			}
			else
			{
				int salary = Convert.ToInt32(Player.GetSalary() * (1 - percent));
				lblSalary.Text = Player.GetLenght().ToString() + "x" + Conv.ToString(salary)
					+ " (" + Convert.ToInt16(100 * percent).ToString() + "%)";

				lblCapHit.Text = Conv.ToString(Convert.ToInt32(Player.GetRemainingCapHit() * (1 - Retention)))
					+ " (" + Convert.ToInt16(100 * Retention).ToString() + "%)";
			}
		}

		public void SetNameColor(Color color)
		{
			// Only exact red or green sets interest text; any other color clears it but still
			// recolors the name.
			if (color == Color.Red) lblInterest.Text = "interested in trading";
			else if (color == Color.Green) lblInterest.Text = "interested in acquiring";
			else lblInterest.Text = "";
			lblName.TextColor = color;
		}

		public void ClearNameColor()
		{
			lblName.TextColor = Controller.Theme.LightTextColor;
			lblInterest.Text = "";
		}

		public void SetAdd()
		{
			GCIsSelectable = true;
			Retention = 0;
			Player = null;
			Pick = null;
			playerContainer.IsVisible = false;
			emptyContainer.IsVisible = true;
			content.BackgroundColor = Controller.Theme.ItemColor;
			content.BorderColor = Controller.Theme.SeparatorColor;
		}

		public void SetEmpty()
		{
			// Pressing is ignored once this is false, and unselecting gives a transparent border.
			GCIsSelectable = false;
			Retention = 0;
			Player = null;
			Pick = null;
			playerContainer.IsVisible = false;
			emptyContainer.IsVisible = false;
			content.BackgroundColor = Color.Transparent;
			content.BorderColor = Color.Transparent;
		}

		public void SetGesture(Action tap)
		{
			OnClick = tap;
		}

		public void SetLongPress(Action<Object> action)
		{
			Action = action;
		}

		public void SetPress(Action<Object> action)
		{
			OnPress = action;
		}

		/// <summary>
		/// Fires the SetGesture callback whether or not the card is selectable.
		/// </summary>
		public void GCButtonA()
		{
			OnClick?.Invoke();
		}

		public void GCOnSelect()
		{
			content.BorderColor = Controller.Theme.MainTextColor;
		}

		public void GCOnUnselect()
		{
			content.BorderColor = GCIsSelectable ? Controller.Theme.SeparatorColor : Color.Transparent;
		}

		/// <summary>
		/// Sends the same callback and payload as a long-press gesture, with the call coming from
		/// code.
		/// </summary>
		public void OnLongPress()
		{
			Action.Invoke(new Object[] { Player, Pick, Identifier });
		}
	}
}
