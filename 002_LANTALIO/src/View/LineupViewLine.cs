/*
 * Builds a lineup page for one team from a list of teams and drives it with a game controller as
 * well as touch. The constructor stores its arguments, sorts the teams by city, wires the
 * controller handlers in ControllerGestures, then registers the card grid in SetGameController.
 * SetGameController runs after ControllerGestures, so its Shoulder handler replaces the earlier
 * one: shoulders switch teams, and triggers switch the view mode. The badge touch methods set
 * ViewMode, then refresh the badge highlight and the card text in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2;
using LANTALIO.Visual;
using CircularProgressBar = LANTALIO.Renderer.CircularProgressBar;
using LineupCard = LANTALIO.Renderer.LineupCard;
using SkiaSharp.Views.Forms;
using SkiaSharp;

namespace LANTALIO.View
{
	public partial class LineupViewLine : HLMPage, IOnTeamChanged
	{
		List<LineupCard> FowardCardsLine { get; set; }
		List<LineupCard> DefenseCardsLine { get; set; }
		List<LineupCard> GoalieCardsLine { get; set; }
		List<LineupCard> PowerPlayCardsLine { get; set; }
		List<LineupCard> PenaltyKillCardsLine { get; set; }
		List<LineupCard> CoachesCardLine { get; set; }

		Xamarin.Forms.Color SecondaryColor { get; set; }
		int ActivePowerPlayUnit { get; set; }
		int ActivePenaltyKillUnit { get; set; }

		Team Team { get; set; }
		List<Team> TeamList { get; set; }
		int SelectedIndex { get; set; }
		int ViewMode { get; set; }// 0=Overall,1=Stats,2=Contract
		bool Lock { get; set; }

		bool ShowTeamLogo { get; set; }
		bool ShowInjury { get; set; }
		LeagueId FromLeague { get; set; }
		bool ShowCoaches { get; set; }
		public LineupViewLine(List<Team> teams, Team team, bool showTeamLogo, bool showInjury, LeagueId fromLeague, bool showCoaches) : base(true)
		{
			FromLeague = fromLeague;
			// Sorting a copy by CityName sets the order the shoulder buttons cycle through. A null
			// list throws here.
			TeamList = teams.OrderBy(x => x.CityName).ToList();
			Team = team;
			ShowTeamLogo = showTeamLogo;
			ShowInjury = showInjury;
			ShowCoaches = showCoaches;
            InitializeComponent();
			ControllerGestures();
			// Power play and penalty kill units are numbered from 1, so unit 1 is shown first.
			ActivePowerPlayUnit = 1;
			ActivePenaltyKillUnit = 1;
			Constructor();
			SetGameController();
			// -- TOOLBAR ZONE --
			if (League.GameConfig.MinorLeague)
			{
				// The toolbar and its League button appear only when minor leagues are enabled and
				// the page was opened from the major or minor league.
				if (FromLeague == LeagueId.Major || FromLeague == LeagueId.Minor)
				{
					InitToolbar();
					AddToolbarItem("League", "icrenew", () =>
					{
						if (!League.Today.Offseason)
						{
							Controller.App.OnLeagueChanged();
						}
						else
						{
							Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notifications.Notification("Minor League will be available on september 1st", NotificationType.Error), true);
						}
					});
				}
			}
		}
		void SetGameController()
		{
			GameControllerArray.ScrollView = svL;
			GameControllerArray.AddRow(new List<IGameController> { settingBackground_Line });
			GameControllerArray.AddRow(new List<IGameController> { LW1_L, C1_L, RW1_L });
			GameControllerArray.AddRow(new List<IGameController> { LW2_L, C2_L, RW2_L });
			GameControllerArray.AddRow(new List<IGameController> { LW3_L, C3_L, RW3_L });
			GameControllerArray.AddRow(new List<IGameController> { LW4_L, C4_L, RW4_L });
			GameControllerArray.AddRow(new List<IGameController> { LD1_L, RD1_L });
			GameControllerArray.AddRow(new List<IGameController> { LD2_L, RD2_L });
			GameControllerArray.AddRow(new List<IGameController> { LD3_L, RD3_L });
			GameControllerArray.AddRow(new List<IGameController> { G1_L, G2_L });
			GameControllerArray.AddRow(new List<IGameController> { S1_L, S2_L, S3_L });
			GameControllerArray.AddRow(new List<IGameController> { I1_L, I2_L, I3_L });
			GameControllerArray.AddRow(new List<IGameController> { badgePP1, badgePP2 });
			GameControllerArray.AddRow(new List<IGameController> { PP1_L, PP2_L, PP3_L});
			GameControllerArray.AddRow(new List<IGameController> { PP4_L, PP5_L});
			GameControllerArray.AddRow(new List<IGameController> { badgePK1, badgePK2 });
			GameControllerArray.AddRow(new List<IGameController> { PK1_L, PK2_L });
			GameControllerArray.AddRow(new List<IGameController> { PK3_L, PK4_L });
			// The coaches row exists only when coaches are shown, so the grid's last row depends
			// on ShowCoaches.
			if (ShowCoaches)
			{
				GameControllerArray.AddRow(new List<IGameController> { CO1_L, CO2_L, CO3_L });
			}
			GameControllerArray.SetActive(LW1_L);
			Shoulder = (left) =>
			{
				if (!left)
				{
					// Cycling wraps around at both ends. With 5 teams, index 4 plus 1 gives 5,
					// which resets to 0, and index 0 minus 1 becomes 4.
					SelectedIndex++;
					if (SelectedIndex >= TeamList.Count)
					{
						SelectedIndex = 0;
					}
				}
				else
				{
					SelectedIndex--;
					if (SelectedIndex < 0)
					{
						SelectedIndex = TeamList.Count - 1;
					}
				}
				// The team is replaced before SetTeamData, so the page reloads the newly selected
				// team.
				Team = TeamList[SelectedIndex];
				SetTeamData();
			};
		}
		// Methods / Functions
		void ControllerGestures()
		{
			LeftThumbStick = (x, y) =>
			{
				// Only the vertical stick axis is used, to scroll svL over xLayout_Line.
				LayoutFactory.ScrollViewScroll(svL, xLayout_Line, y);
			};
			Shoulder = (left) =>
			{
				Trigger(left);
			};
			Trigger = (left) =>
			{
				// The right trigger presses the badge after the current mode: Overall (0) goes to
				// Stats, Stats (1) to Contract, Contract (2) to Potential, and Potential (4) back
				// to Overall. The left trigger walks the same cycle backwards.
				if (!left)
				{
					if (ViewMode == 0)
					{
						bdLineStats.Tapped();
						bdLineStats.ActivePress?.Invoke();
					}
					else if (ViewMode == 1)
					{
						bdLineContract.Tapped();
						bdLineContract.ActivePress?.Invoke();
					}
					else if (ViewMode == 2)
					{
						bdOffensePotential.Tapped();
						bdOffensePotential.ActivePress?.Invoke();
					}
					else if (ViewMode == 4)
					{
						bdLineOverall.Tapped();
						bdLineOverall.ActivePress?.Invoke();
					}
				}
				else
				{
					if (ViewMode == 0)
					{
						bdOffensePotential.Tapped();
						bdOffensePotential.ActivePress?.Invoke();
					}
					else if (ViewMode == 1)
					{
						bdLineOverall.Tapped();
						bdLineOverall.ActivePress?.Invoke();
					}
					else if (ViewMode == 2)
					{
						bdLineStats.Tapped();
						bdLineStats.ActivePress?.Invoke();
					}
					else if (ViewMode == 4)
					{
						bdLineContract.Tapped();
						bdLineContract.ActivePress?.Invoke();
					}
				}
			};
			ButtonX = () =>
			{
				IGameController ActiveController = GameControllerArray.Get();
				if (ActiveController != null)
				{
					// The exact type is compared, so only a LineupCard itself, and no subclass,
					// receives the long-press action.
					if (ActiveController.GetType() == typeof(LineupCard))
					{
						((LineupCard)ActiveController).LongPressedEvent();
					}
				}
			};
			ButtonY = () =>
			{
				// Unlike the toolbar button, this does not check FromLeague. It only requires
				// minor leagues to be enabled.
				if (League.GameConfig.MinorLeague)
				{
					if (!League.Today.Offseason)
					{
						Controller.App.OnLeagueChanged();
					}
					else
					{
						Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notifications.Notification("Minor League will be available on september 1st", NotificationType.Error), true);
					}
				}
			};
		}

		void OverallBadgeTouch()
		{
			ViewMode = 0;
			SetActiveBadge();
			SetLineupCardDescription();
		}
		void ContractBadgeTouch()
		{
			ViewMode = 2;
			SetActiveBadge();
			SetLineupCardDescription();
		}
		void StatsBadgeTouch()
		{
			ViewMode = 1;
			SetActiveBadge();
			SetLineupCardDescription();
		}
		void PotentialBadgeTouch()
		{
			ViewMode = 4;
			SetActiveBadge();
			SetLineupCardDescription();
		}
	}
}
