/*
 * Shows one coach's profile page (face, ratings, awards and stats) and, when built with an offer
 * callback, a contract form for hiring that coach. Both constructors store the coach and team,
 * build the view and pick a face image. The offer constructor then calls SetContract, which clamps
 * the asking terms to the user team's cap room and narrows the role picker to open roles.
 * SetGameController then maps gamepad rows to the visible buttons. Year, Salary and Role hold the
 * offer being edited, and SetButtonsEnabled keeps the +/- buttons in step with their bounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Hockey_Legacy_2.Trophies;
using Hockey_Legacy_2.Model;

using HLMCore.Model;


using LANTALIO.Visual;
using LANTALIO.Control;
using LANTALIO.Renderer;

namespace LANTALIO.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CoachCard : HLMPage
	{
		private Team Team { get; set; }
		private Coach Coach { get; set; }
		/// <summary>
		/// Stats table; the left stick scrolls it sideways.
		/// </summary>
		private DataListView Stats { get; set; }

		/// <summary>
		/// Offered contract length in years, seeded from the coach's asking length and shown in
		/// lblYear.
		/// </summary>
		private int Year { get; set; }
		/// <summary>
		/// Offered salary, seeded from the asking salary clamped to MaxSalary and shown in
		/// lblSalary.
		/// </summary>
		private int Salary { get; set; }
		private bool IsContractOffer { get; set; }

		/// <summary>
		/// Upper salary bound for the offer, set by SetMinMax from the team's remaining coach cap
		/// room.
		/// </summary>
		private int MaxSalary { get; set; }
		private int MinSalary { get; set; }

		private CoachingRole Role { get; set; }
		/// <summary>
		/// Roles offered in the picker, in the same order as the picker's strings, so a picker
		/// index maps directly into this list.
		/// </summary>
		private List<CoachingRole> Roles { get; set; }

		private Action OnOfferAccepted { get; set; }

		public CoachCard(Coach coach) : base(true)
		{
			IsContractOffer = false;
			Coach = coach;
			Team = League.GetTeam(coach.TeamId);

			InitializeComponent();
			Render();
			SetStats();
			SetHistory();

			// The roster's own face file is tried first; if it is missing, a generated face keyed
			// as "c" plus the coach id is used; if neither exists, imgFace keeps its default
			// source.
			if (File.Exists(League.ActiveRoster.RootPath + Coach.FacePath))
			{
				imgFace.Source = League.ActiveRoster.RootPath + Coach.FacePath;
				imgFace.HeightRequest = 100;
				imgFace.WidthRequest = 100;
				imgFace.Aspect = Aspect.Fill;
			}
            else if (File.Exists(League.ActiveRoster.GetFace("c" + Coach.Id.ToString())))
            {
                imgFace.Source = League.ActiveRoster.GetFace("c" + Coach.Id.ToString());
                imgFace.HeightRequest = 100;
                imgFace.WidthRequest = 100;
                imgFace.Aspect = Aspect.Fill;
            }

			SetGameController();
		}

		/// <summary>
		/// Offer mode: the history frame is replaced by the contract form, and onOfferAccepted is
		/// stored for the offer flow.
		/// </summary>
		public CoachCard(Coach coach, Action onOfferAccepted) : base(true)
		{
			IsContractOffer = true;
			Coach = coach;
			Team = League.GetTeam(coach.TeamId);

			InitializeComponent();
			Render();
			OnOfferAccepted = onOfferAccepted;
			SetStats();
			SetContract();

			if (File.Exists(League.ActiveRoster.RootPath + Coach.FacePath))
			{
				imgFace.Source = League.ActiveRoster.RootPath + Coach.FacePath;
				imgFace.HeightRequest = 100;
				imgFace.WidthRequest = 100;
				imgFace.Aspect = Aspect.Fill;
			}
            else if (File.Exists(League.ActiveRoster.GetFace("c" + Coach.Id.ToString())))
            {
                imgFace.Source = League.ActiveRoster.GetFace("c" + Coach.Id.ToString());
                imgFace.HeightRequest = 100;
                imgFace.WidthRequest = 100;
                imgFace.Aspect = Aspect.Fill;
            }

			SetGameController();
		}

		/// <summary>
		/// Resets the shared gamepad navigation grid and rebuilds it for this page; offer mode adds
		/// four rows and starts focus on the year-minus button.
		/// </summary>
		private void SetGameController()
		{
			GameControllerArray.ClearActive();
			GameControllerArray.ClearRows();

			LeftThumbStick = (x, y) =>
			{
				// A horizontal push of at least half scrolls the stats table, and anything weaker
				// scrolls the whole page vertically; e.g. (0.3, 0.8) scrolls the page down.
				if (Math.Abs(x) >= 0.5f)
				{
					LayoutFactory.ScrollViewScrollX(Stats, stkStats, x);
				}
				else
				{
					LayoutFactory.ScrollViewScroll(sv, xLayout, y);
				}
			};

			ButtonX = () =>
			{
				// Only an exact CustomButton triggers its long-click action, because the GetType
				// check excludes subclasses.
				if (GameControllerArray.Get() is CustomButton btn && btn.GetType() == typeof(CustomButton))
				{
					btn.OnLongClick?.Invoke();
				}
			};
			
			GameControllerArray.ScrollView = sv;

			GameControllerArray.AddRow(new List<IGameController>() { btnPlayerProfile });

			if (IsContractOffer)
			{
				GameControllerArray.AddRow(new List<IGameController>() { btnYearMinus, btnYearPlus });
				GameControllerArray.AddRow(new List<IGameController>() { btnSalaryMinus, btnSalaryPlus });
				GameControllerArray.AddRow(new List<IGameController>() { lblRole });
				GameControllerArray.AddRow(new List<IGameController>() { btnSendOffer });

				GameControllerArray.SetActive(btnYearMinus);
			}
		}

		private void SetContract()
		{
			if (IsContractOffer)
			{
				frameHistory.IsVisible = false;
				btnSendOffer.IsVisible = true;

				SetMinMax();

				frameContract.IsVisible = true;

				// SetMinMax has just run, so this replaces its clamp with the tighter MaxSalary;
				// e.g. asking 4, cap room 3 gives a starting offer of 3.
				Salary = Math.Min(Coach.GetAskingSalary(), MaxSalary);
				Year = Coach.GetAskingLenght();

				btnYearMinus.GetButton().OnClick = new Action(YearMinusClick);
				btnYearPlus.GetButton().OnClick = new Action(YearPlusclick);
				btnSalaryMinus.GetButton().OnClick = new Action(SalaryMinusClick);
				btnSalaryPlus.GetButton().OnClick = new Action(SalaryPlusClick);
				btnSendOffer.GetButton().OnClick = new Action(SendOffer);

				btnYearMinus.Text = "-";
				btnYearMinus.BackgroundColor = Controller.GetPrimaryColor(Team);
				btnYearMinus.TextColor = Controller.GetTextColor(btnYearMinus.BackgroundColor);
				btnYearMinus.BuildSmall();
				// Singular for one year: Year 1 shows "1 year", and Year 3 shows "3 years".
				lblYear.Text = Year.ToString() + (Year > 1 ? " years" : " year");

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

				btnSendOffer.Text = "SEND OFFER";
				btnSendOffer.HorizontalOptions = LayoutOptions.FillAndExpand;
				btnSendOffer.BackgroundColor = Controller.PrimaryColorFromBackground(Team, Theme.ContentColor);
				btnSendOffer.TextColor = Controller.GetTextColor(btnSendOffer.BackgroundColor);
				btnSendOffer.Build();

				// Appends the fit percentage against the user team's status and play style to the
				// description that is already there.
				lblDescription.Text += " | Match: " + Coach.GetMatch(UserTeam.Status, UserTeam.PlayStyle) + "%";

				List<string> roles = new List<string>();

				Roles = new List<CoachingRole>() { CoachingRole.MajorHeadCoach, CoachingRole.MajorAssistantCoach, CoachingRole.MinorHeadCoach};
				
				// The head coach role is offered only if the slot is empty or already held by this
				// coach.
				if (UserTeam.HeadCoach != null && UserTeam.HeadCoach.Id != Coach.Id)
                {
					Roles.Remove(CoachingRole.MajorHeadCoach);
                }

				// The assistant role is dropped only when both the assistant and associate slots
				// are filled by other coaches.
				if (UserTeam.AssistantCoach != null && UserTeam.AssociateCoach != null && 
					(UserTeam.AssistantCoach.Id != Coach.Id && UserTeam.AssociateCoach.Id != Coach.Id))
				{
					Roles.Remove(CoachingRole.MajorAssistantCoach);
				}

				// The minor head coach role needs minor leagues enabled and an affiliate head
				// coach slot that is empty or held by this coach.
				if (!League.GameConfig.MinorLeague || (UserTeam.GetAffiliate().HeadCoach != null && UserTeam.GetAffiliate().HeadCoach.Id != Coach.Id))
				{
					Roles.Remove(CoachingRole.MinorHeadCoach);
				}

				// If every role was removed, the coach's current employed role is used, so Roles
				// is never empty and Roles.First() below cannot throw.
				if (Roles.Count == 0)
                {
					Roles.Add(Coach.EmployedRole);
                }

				foreach (CoachingRole role in Roles)
				{
					roles.Add(Controller.GetCoachingRoleFullString(role));
				}

				picker.ItemsSource = roles;

				// The coach's current role is kept when it is still open; otherwise the first open
				// role is preselected.
				if (Roles.Contains(Coach.Role))
				{
					Role = Coach.Role;
					SetRoleLabel(Coach.Role);
				}
				else
				{
					Role = Roles.First();
					SetRoleLabel(Roles.First());
				}

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				// A tap on the role row and a gamepad press on lblRole both enable and focus the
				// picker on the main thread; the choice is read back when the picker loses focus.
				tapGestureRecognizer.Tapped += async (sender, e) => {
					Device.BeginInvokeOnMainThread(() =>
					{
						picker.IsEnabled = true;
						picker.Focus();
					});
				};
				stkRole.GestureRecognizers.Add(tapGestureRecognizer);
				lblRole.OnClick = () =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						picker.IsEnabled = true;
						picker.Focus();
					});
				};
				picker.Unfocused += Picker_Unfocused;

				SetButtonsEnabled();
			}
		}

        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {
			// SelectedIndex is -1 when nothing was picked, and in that case the current Role
			// stays.
			int index = picker.SelectedIndex;

			if (index >= 0)
			{
				Role = Roles[index];
				SetRoleLabel(Role);
			}
        }

        private void SetRoleLabel(CoachingRole r)
		{
			lblRole.Text = Controller.GetCoachingRoleFullString(r);
		}

		public override void SetColors()
		{
			xLayout.BackgroundColor = Theme.ContentColor;

			stkStatsHeader.BackgroundColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
			lblStatsHeader.TextColor = Controller.GetTextColor(stkStatsHeader.BackgroundColor);
			lblHistory.TextColor = Theme.MainTextColor;

			Color pri = Controller.GetPrimaryColor(Team);
			Color sec = Controller.GetSecondaryColor(Team);

			gridTopRow.BackgroundColor = pri;

			// When the team's two colours match, a complementary colour keeps the row distinct
			// from the top row.
			stkRow.BackgroundColor = pri == sec ? Controller.GetComplementaryColor(Team) : sec;

			sv.BackgroundColor = Theme.ContentColor;
			frameInfo.BackgroundColor = Theme.ItemColor;
			frameInfo.BorderColor = Theme.SeparatorColor;
			stkStats.BackgroundColor = Theme.ItemColor;
			frameRating.BackgroundColor = Theme.ItemColor;
			frameRating.BorderColor = Theme.SeparatorColor;
			frameAwards.BackgroundColor = Theme.ItemColor;
			frameAwards.BorderColor = Theme.SeparatorColor;

			lblName.TextColor = Theme.MainTextColor;
			lblDescription.TextColor = Theme.LightTextColor;
			lblRating.TextColor = Theme.MainTextColor;
			lblAwards.TextColor = Theme.MainTextColor;
			lblPreseident.TextColor = Theme.MainTextColor;
			lblLegacy.TextColor = Theme.MainTextColor;
			lblCoachOfYear.TextColor = Theme.MainTextColor;

			descPresident.TextColor = Theme.LightTextColor;
			descLegacy.TextColor = Theme.LightTextColor;
			descCoachOfYear.TextColor = Theme.LightTextColor;

			frameStats.BackgroundColor = Theme.ItemColor;
			lblRole.TextColor = Theme.LightTextColor;

			frameHistory.BorderColor = Theme.SeparatorColor;
			frameHistory.BackgroundColor = Theme.ItemColor;

			frameContract.BackgroundColor = Theme.ItemColor;
			frameContract.BorderColor = Theme.SeparatorColor;
			lblOffer.TextColor = Theme.MainTextColor;
			lblContractAsk.TextColor = Theme.LightTextColor;
			lblYear.TextColor = Theme.LightTextColor;
			lblSalary.TextColor = Theme.LightTextColor;

			btnPlayerProfile.BackgroundColor = Controller.SecondaryColorFromBackground(Team, Theme.ContentColor);
			btnPlayerProfile.TextColor = Controller.GetTextColor(btnPlayerProfile.BackgroundColor);

			// The profile button is shown only for a coach with a player id whose player is still
			// found, or whose retired entry is listed and loads from the save file.
			if (Coach.PlayerId != 0)
			{
				if (League.GetPlayer(Coach.PlayerId, true) != null)
				{
					btnPlayerProfile.IsVisible = true;
				}
				else 
				{
					Retired r = League.RetiredList.FirstOrDefault(x => x.Id == Coach.PlayerId);

					if (r != null && League.SaveFile.GetRetired(r.Year, r.Id) != null)
					{
						btnPlayerProfile.IsVisible = true;
					}
				}
			}
		}
		public override void SetText()
		{
			Title = Coach.FullName;
			Controller.SetTitle(Title);

			lblName.Text = Coach.FullName;

			lblDescription.Text = "Age: " + Coach.Age.ToString() + " | Style: " + Coach.Style.ToString() + " | Interest: " + Coach.TeamInterest.ToString();

			if (Coach.Employed)
			{
				lblDescription.Text += " | " + Coach.Contract.ToShortString();
			}

			// Ratings are divided by 9 to fill the bars; e.g. a rating of 6 gives a bar of about
			// 0.67.
			Offense.Percent = (float)Coach.Offense / 9f;
			Defense.Percent = (float)Coach.Defense / 9f;
			Goaltending.Percent = (float)Coach.Goaltending / 9f;
			PowerPlay.Percent = (float)Coach.PowerPlay / 9f;
			PenaltyKill.Percent = (float)Coach.PenaltyKill / 9f;
			Development.Percent = (float)Coach.Development / 9f;

			Offense.Number = Coach.ToLetter(Coach.Offense);
			Defense.Number = Coach.ToLetter(Coach.Defense);
			Goaltending.Number = Coach.ToLetter(Coach.Goaltending);
			PowerPlay.Number = Coach.ToLetter(Coach.PowerPlay);
			PenaltyKill.Number = Coach.ToLetter(Coach.PenaltyKill);
			Development.Number = Coach.ToLetter(Coach.Development);
			
			// Each award total counts this coach's awards whose name matches the trophy's name.
			lblLegacy.Text = Coach.Awards.Count(x => x.Name == TrophyManagement.LC.Name).ToString();
			descLegacy.Text = TrophyManagement.LC.Name;

			lblPreseident.Text = Coach.Awards.Count(x => x.Name == TrophyManagement.P.Name).ToString();
			descPresident.Text = TrophyManagement.P.Name;

			lblCoachOfYear.Text = Coach.Awards.Count(x => x.Name == TrophyManagement.CY.Name).ToString();
			descCoachOfYear.Text = TrophyManagement.CY.Name;

			SetAskLabel();

			lblYear.Text = Year.ToString() + (Year > 1 ? " years" : " year");
			lblSalary.Text = Conv.ToString(Salary);
		}

		private void SetAskLabel()
		{
			lblContractAsk.Text = Coach.FullName + " wants a " + Coach.GetAskingLenght().ToString() + (Coach.GetAskingLenght() > 1 ? " years" : " year") +
				" contract worth " + Conv.ToString(Coach.GetAskingSalary());
		}

		private void SetMinMax()
		{
			// The salary ceiling is the lower of the remaining coach cap room and the league
			// maximum; e.g. cap 10, cap hit 7 and league max 5 give 3.
			MaxSalary = Math.Min(UserTeam.GetCoachSalaryCap() - UserTeam.GetCoachSalaryCapHit(), League.MAX_COACH_SALARY);
			MinSalary = League.MIN_COACH_SALARY;
			Salary = Math.Min(Coach.GetAskingSalary(), League.MAX_COACH_SALARY);
		}

		/// <summary>
		/// Each +/- button is disabled when its value sits exactly on its bound and enabled
		/// otherwise. This runs after SetContract has seeded Year and Salary.
		/// </summary>
		private void SetButtonsEnabled()
		{
			if (Year == League.MIN_COACH_YEAR)
			{
				btnYearMinus.Disable(false);
			}
			else
			{
				btnYearMinus.Enable();
			}

			if (Year == League.MAX_COACH_YEAR)
			{
				btnYearPlus.Disable(false);
			}
			else
			{
				btnYearPlus.Enable();
			}

			if (Salary == MaxSalary)
			{
				btnSalaryPlus.Disable(false);
			}
			else
			{
				btnSalaryPlus.Enable();
			}

			if (Salary == MinSalary)
			{
				btnSalaryMinus.Disable(false);
			}
			else
			{
				btnSalaryMinus.Enable();
			}
		}
	}
}
