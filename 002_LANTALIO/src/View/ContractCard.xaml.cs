/*
 * Fills a contract negotiation page for one player, reading the page's Player, Team, Year, Salary,
 * Locked and CapSpace members. SetColors applies theme and team colors and picks a face image.
 * SetText fills the player's labels, rating bars, badges and the year and salary offer controls.
 * SetImages loads the country flag, and SetGestures wires three badges that filter the stats list
 * by competition.
 */
namespace LANTALIO.View
{
	using Xamarin.Forms;
	using Hockey_Legacy_2.Model;
	using LANTALIO.Visual;
	using Xamarin.Forms.Xaml;
	using LANTALIO.Renderer;
	using Enumerable = Hockey_Legacy_2.Enumerable;
	using LANTALIO.Control;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using HLMCore.Model;

	public partial class ContractCard : HLMPage
	{
		public override void SetColors()
		{
			this.xLayout.BackgroundColor = Theme.ContentColor;
			this.sv.BackgroundColor = Theme.ContentColor;

			Color firstColor = Controller.GetPrimaryColor(Player.GetTeam());
			Color secondColor = Controller.GetSecondaryColor(Player.GetTeam());
			this.gridTopRow.BackgroundColor = firstColor;
			// When the team's primary and secondary colors are equal, the complementary color is
			// used so this row does not blend into the top row painted just above.
			this.stkRow.BackgroundColor = (firstColor == secondColor) ? Controller.GetComplementaryColor(Player.GetTeam()) : secondColor;
			this.stkStatsHeader.BackgroundColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
			this.lblStatsHeader.TextColor = Controller.GetTextColor(this.stkStatsHeader.BackgroundColor);

			this.frameInfo.BackgroundColor = Theme.ItemColor;
			this.frameInfo.BorderColor = Theme.SeparatorColor;
			this.lblDescription.TextColor = Theme.LightTextColor;
			this.lblContract.TextColor = Theme.LightTextColor;
			this.lblHeightWeight.TextColor = Theme.LightTextColor;
			this.lblName.TextColor = Theme.MainTextColor;

			this.frameRating.BackgroundColor = Theme.ItemColor;
			this.frameRating.BorderColor = Theme.SeparatorColor;
			this.lblRating.TextColor = Theme.MainTextColor;

			this.frameContract.BackgroundColor = Theme.ItemColor;
			this.frameContract.BorderColor = Theme.SeparatorColor;
			this.lblOffer.TextColor = Theme.MainTextColor;
			this.lblContractAsk.TextColor = Theme.LightTextColor;
			this.lblContractOffers.TextColor = Theme.LightTextColor;
			this.lblCapSpace.TextColor = Theme.LightTextColor;
			this.lblYear.TextColor = Theme.LightTextColor;
			this.lblSalary.TextColor = Theme.LightTextColor;

			this.sep.BackgroundColor = Theme.SeparatorColor;

			this.frameStats.BorderColor = Theme.SeparatorColor;
			this.frameStats.BackgroundColor = Theme.ItemColor;

			// A real face is shown only when FacePath is non-empty and the file at RootPath plus
			// GetFace exists. Otherwise a fake face pack image from the documents folder is used
			// if a pack is loaded and the player has a FaceId. If neither holds, the image source
			// is left as it was.
			if (Player.FacePath != "" && File.Exists(League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(Player.ID, true)))
			{
				this.imgFace.Source = League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(Player.ID, true);
				this.imgFace.HeightRequest = 100;
				this.imgFace.WidthRequest = 100;
				this.imgFace.Aspect = Aspect.Fill;
			}
			else if (League.FakeFacePack != null && !String.IsNullOrEmpty(Player.FaceId))
			{
				this.imgFace.Source = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack/" + Player.FaceId;
				this.imgFace.HeightRequest = 100;
				this.imgFace.WidthRequest = 100;
				this.imgFace.Aspect = Aspect.Fill;
			}
		}

		public override void SetText()
		{
			Title = Player.FirstName + " " + Player.LastName;
			Controller.SetTitle(Title);

			lblPotentialDesc.FontSize = Controller.Theme.TextSize;
			lblInjuryDesc.FontSize = Controller.Theme.TextSize;
			lblDisciplineDesc.FontSize = Controller.Theme.TextSize;

			lblName.Text = Player.FirstName + " " + Player.LastName;
			lblDescription.Text = Player.Position + " | " + Controller.GetString(Player.Handed) + " | "
				+ "Age: " + Player.Age + " (" + Player.Birthday.Year + "-" + Player.Birthday.Month + "-" + Player.Birthday.Day + ")"
				+ " | " + Controller.GetString(Player.PlayerType);

			lblHeightWeight.Text = "Height: " + Player.GetHeight(League.GameConfig.ImperialSystem) + 
				" | Weight: " + Player.GetWeight(League.GameConfig.ImperialSystem);

			// A null contract, an expired one, or one with zero salary all show "No contract".
			if (Player.Contract != null && !Player.Contract.IsExpired && Player.Contract.Salary != 0)
				lblContract.Text = Player.Contract.ToString();
			else
				lblContract.Text = "No contract";

			badgePotential.BackgroundColor = Controller.GetColor(Player.Motivation);
			badgePotential.TextColor = Color.White;
			badgePotential.Text = Player.GetPotentialString();
			// The injury resistance value is cast to the Motivation enum and shifted up by one, so
			// a resistance of 2 becomes Motivation value 3. The same shifted value drives both the
			// badge color and its text.
			badgeInjury.BackgroundColor = Controller.GetColor((Enumerable.Motivation)Player.GetInjuryResistance()+1);
			badgeInjury.Text = ((Enumerable.Motivation)Player.GetInjuryResistance() + 1).ToString();
			badgeInjury.TextColor = Color.White;
			badgeDiscipline.BackgroundColor = Controller.GetColor(Player.Discipline);
			badgeDiscipline.Text = Player.Discipline.ToString();
			badgeDiscipline.TextColor = Color.White;

			// Goalies hide the offense and defense bars, but the bars' values are still assigned
			// below.
			if (Player.Position == Enumerable.Position.G)
			{
				this.Offense.IsVisible = false;
				this.Defense.IsVisible = false;
			}

			// Ratings are scaled to a fraction for the bar, so an overall of 85 fills 0.85 of it.
			this.Overall.Percent = Player.Overall / 100.0f;
			this.Offense.Percent = Player.Offense / 100.0f;
			this.Defense.Percent = Player.Defense / 100.0f;
			this.Overall.Number = Player.Overall.ToString();
			this.Offense.Number = Player.Offense.ToString();
			this.Defense.Number = Player.Defense.ToString();

			// The asking-price sentence follows the currently selected Year.
			SetLenghtLabel(Year);
			
			btnAdjust.Text = "ADJUST";
			btnAdjust.BackgroundColor = Controller.GetPrimaryColor(Team);
			btnAdjust.TextColor= Controller.GetTextColor(btnAdjust.BackgroundColor);
			btnAdjust.HorizontalOptions = LayoutOptions.CenterAndExpand;
			btnAdjust.Build();
			btnYearMinus.Text = "-";
			btnYearMinus.BackgroundColor = Controller.GetPrimaryColor(Team);
			btnYearMinus.TextColor= Controller.GetTextColor(btnYearMinus.BackgroundColor);
			btnYearMinus.BuildSmall();
			// Only Year values above 1 get the plural, so 1 shows "1 year" and 3 shows "3 years".
			lblYear.Text = Year + ((Year>1) ? " years" : " year");
			btnYearPlus.Text = "+";
			btnYearPlus.BackgroundColor = Controller.GetPrimaryColor(Team);
			btnYearPlus.TextColor = Controller.GetTextColor(btnYearPlus.BackgroundColor);
			btnYearPlus.BuildSmall();
			btnSalaryMinus.Text = "-";
			btnSalaryMinus.BackgroundColor = Controller.GetPrimaryColor(Team);
			btnSalaryMinus.TextColor = Controller.GetTextColor(btnSalaryMinus.BackgroundColor);
			btnSalaryMinus.BuildSmall();
			lblSalary.Text = Conv.ToString(Salary);
			btnSalaryPlus.Text = "+";
			btnSalaryPlus.BackgroundColor = Controller.GetPrimaryColor(Team);
			btnSalaryPlus.TextColor = Controller.GetTextColor(btnSalaryPlus.BackgroundColor);
			btnSalaryPlus.BuildSmall();

			this.btnSendOffer.Text = "SEND OFFER";
			this.btnSendOffer.HorizontalOptions = LayoutOptions.FillAndExpand;
			this.btnSendOffer.BackgroundColor = Controller.PrimaryColorFromBackground(Team, Theme.ContentColor);
			this.btnSendOffer.TextColor = Controller.GetTextColor(btnSendOffer.BackgroundColor);

			// On a locked page, the send button is disabled before it is built.
			if (Locked)
				this.btnSendOffer.Disable(false);

			this.btnSendOffer.Build();

			if (Player.Offers.Count > 0)
			{
				if (Player.Offers.Count == 1)
					lblContractOffers.Text = "Offer from: ";
				else
					lblContractOffers.Text = "Offers from: ";

				// Each offering team's ShortCity is appended followed by ", ".
				foreach (Hockey_Legacy_2.Model.Contract c in Player.Offers)
					lblContractOffers.Text += League.GetTeam(c.TeamID).ShortCity +", ";

				// Drops the trailing ", " left by the loop. For example, "Offer from: TOR, "
				// becomes "Offer from: TOR". This runs only when there is at least one offer, so
				// the separator is always present.
				lblContractOffers.Text = lblContractOffers.Text.Substring(0, lblContractOffers.Text.Length-2);
			}
			else
			{
				this.lblContractOffers.IsVisible = false;
			}

			// The cap space line is set only when the salary cap is on. Otherwise the label keeps
			// whatever text it already had.
			if (League.GameConfig.SalaryCap)
				lblCapSpace.Text = "Cap space: " + Conv.ToString(CapSpace);
		}

		/// <summary>
		/// Builds the ask sentence for a given length, pricing it with GetMoneyFromYear. For
		/// example, a length of 2 reads "wants a 2 years contract worth" followed by that formatted
		/// amount.
		/// </summary>
		private void SetLenghtLabel(int lenght)
		{
			lblContractAsk.Text = Player.FirstName + " " + Player.LastName + " wants a " + lenght + ((lenght > 1) ? " years" : " year")
				+ " contract worth " + Conv.ToString(Player.GetMoneyFromYear(lenght));
		}

		public override void SetImages()
		{
			// Loads the medium-size flag for the player's country.
			this.imgCountry.Source = Controller.GetFlag(this.Player.Country, LANTALIO.Enumerable.ImageSize.Medium);
		}

		public override void SetGestures()
		{
			// Each badge handler makes its own badge the only active one of the three, then
			// reloads the stats with its stat types. Season stats use Season alone.
			this.badgeSeason.Tapped = () => {
				this.badgePlayoffs.SetActive(false);
				this.badgeSeason.SetActive(true);
				this.badgeInternational.SetActive(false);
				List<StatType> l = new List<StatType>();
				l.Add(StatType.Season);
				this.SetSeasonStats(l);
				return;
			};
			this.badgeSeason.SetColors(Controller.GetPrimaryColor(this.Team));
			// Playoff stats use Playoffs alone.
			this.badgePlayoffs.Tapped = () => {
				this.badgeInternational.SetActive(false);
				this.badgeSeason.SetActive(false);
				this.badgePlayoffs.SetActive(true);
				List<StatType> l2 = new List<StatType>();
				l2.Add(StatType.Playoffs);
				this.SetSeasonStats(l2);
				return;
			};
			this.badgePlayoffs.SetColors(Controller.GetPrimaryColor(this.Team));
			// The international badge passes both WorldCup and WorldJuniors, so the stats for both
			// competitions are shown together.
			this.badgeInternational.Tapped = () => {
				this.badgePlayoffs.SetActive(false);
				this.badgeSeason.SetActive(false);
				this.badgeInternational.SetActive(true);
				List<StatType> l3 = new List<StatType>();
				l3.Add(StatType.WorldCup);
				l3.Add(StatType.WorldJuniors);
				this.SetSeasonStats(l3);
				return;
			};
			// All three filter badges take the team's primary color.
			this.badgeInternational.SetColors(Controller.GetPrimaryColor(this.Team));
		}
	}
}
