/*
 * Lets the user build a contract offer for a player by choosing a length in years and a yearly
 * salary, then sends it. Both constructors capture cap space and the player's asking contract,
 * then share Constructor, which computes the allowed ranges in SetMinMax, wires the buttons, picks
 * a stats tab and sets up game-controller navigation. Year, Salary and their Min/Max bounds are
 * shared state: every change clamps to the bounds and then calls SetButtonsEnabled. SendOffer
 * takes one of three routes: the card is locked, the player is an RFA on another team and
 * draft-pick compensation must be confirmed, or the offer is sent directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static LANTALIO.Control.LayoutFactory;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractCard : HLMPage
    {
        /// <summary>
        /// Year is the contract length and Salary the yearly amount being offered; both start from
        /// the player's asking contract and are clamped by the bounds below.
        /// </summary>
        private Player Player { get; set; }
        private Team Team { get; set; }
        private int Year { get; set; }
        private int Salary { get; set; }
        private int MaxYear { get; set; }
        private int MinYear { get; set; }
        private int MaxSalary { get; set; }
        private int MinSalary { get; set; }
        /// <summary>
        /// Read by SetMinMax for MaxSalary, so it must be set before Constructor runs.
        /// </summary>
        private int CapSpace { get; set; }
        /// <summary>
        /// Set only by the first constructor and called with Row after a successful direct offer;
        /// the second constructor leaves it null.
        /// </summary>
        private Action<int> UpdateList { get; set; }
        /// <summary>
        /// Set only by the second constructor, so the other path leaves it null and it is invoked
        /// with ?.
        /// </summary>
        private Action OnOfferSend { get; set; }
        private int Row { get; set; }

        private DataListView Listview { get; set; }

        /// <summary>
        /// When true, SendOffer only shows an error notification and never builds a contract.
        /// </summary>
        private bool Locked { get; set; }
        /// <summary>
        /// Only the second constructor can set this, and it must be assigned before Constructor
        /// because SetMinMax reads it.
        /// </summary>
        private bool IsExtension { get; set; }
        public ContractCard(Player player, Action<int> updateList, int row, bool locked = false) : base(true)
        {
            // A player who already has a valid contract is offered against next season's cap
            // space; otherwise the current space is used.
            CapSpace = player.HasValidContract() ? UserTeam.GetNextYearCapSpace() : UserTeam.CapSpace;

            UpdateList = updateList;
            Row = row;
            // Year is read from AskingContract on the next lines, so an asking contract is
            // generated first if none exists.
            if (player.AskingContract == null)
            {
                player.GetAskContract();
            }

            Player  = player;

            Year    = player.AskingContract.Lenght;

            Locked = locked;

            // Called last, because SetMinMax inside it depends on CapSpace, Player and Year
            // already being set.
            this.Constructor();
        }

        public ContractCard(Player player, Action onOfferSend, bool isExtension = false) : base(true)
        {
            CapSpace = player.HasValidContract() ? UserTeam.GetNextYearCapSpace() : UserTeam.CapSpace;

            if (player.AskingContract == null)
            {
                player.GetAskContract();
            }

            Player = player;

            Year = player.AskingContract.Lenght;

            OnOfferSend = onOfferSend;

            IsExtension = isExtension;

            // IsExtension is assigned above this call so that SetMinMax sees it.
            this.Constructor();

        }

        private void SetGameController()
		{
            GameControllerArray.ClearActive();
            GameControllerArray.ClearRows();

            // A horizontal push of at least 0.5 scrolls the stats list sideways; anything weaker
            // scrolls the page vertically. For example, (0.6, 0.9) scrolls sideways and (0.4, 0.9)
            // scrolls down.
            LeftThumbStick = (x, y) =>
            {
                if (Math.Abs(x) >= 0.5f)
                {
                    ScrollViewScrollX(Listview, stkStats, x);
                }
                else
                {
                    ScrollViewScroll(sv, xLayout, y);
                }
            };

            // Stands in for a long press: only an active control whose exact type is CustomButton
            // gets its OnLongClick, so on the salary buttons it gives the 250000 step.
            ButtonX = () =>
            {
                IGameController ctrl = GameControllerArray.Get();

                if (ctrl.GetType() == typeof(CustomButton))
				{
                    CustomButton btn = (CustomButton)ctrl;

                    btn.OnLongClick?.Invoke();
                }
            };

            GameControllerArray.ScrollView = sv;
            // Rows follow the on-screen order from top to bottom: stat badges, adjust, years,
            // salary, send. Focus starts on the adjust button.
            GameControllerArray.AddRow(new List<IGameController> { badgeSeason, badgePlayoffs, badgeInternational });
            GameControllerArray.AddRow(new List<IGameController> { btnAdjust });
            GameControllerArray.AddRow(new List<IGameController> { btnYearMinus, lblYear, btnYearPlus });
            GameControllerArray.AddRow(new List<IGameController> { btnSalaryMinus, lblSalary, btnSalaryPlus });
            GameControllerArray.AddRow(new List<IGameController> { btnSendOffer });
            GameControllerArray.SetActive(btnAdjust);
        }

        private void Constructor()
        {
            Team = Player.GetTeam();
            // Team is read before the XAML controls exist; SetMinMax must run after
            // InitializeComponent and before SetButtonsEnabled, which compares Year and Salary
            // against the bounds it sets.
            this.InitializeComponent();
            
            this.SetMinMax();

            lblYear.ForceInvisible = true;

            btnYearMinus.GetButton().OnClick            = YearMinusClick;
            btnYearPlus.GetButton().OnClick             = YearPlusclick;

            btnSalaryMinus.GetButton().OnClick          = SalaryMinusClick;
            btnSalaryPlus.GetButton().OnClick           = SalaryPlusClick;

            btnAdjust.GetButton().OnClick               = AdjustClick;
            btnSendOffer.GetButton().OnClick            = SendOffer;

            btnSendOffer.Margin                         = new Thickness(15, 5, 15, 5 + Controller.App.BottomMargin); // Set custom margin

            
            // A long press moves the salary by 250000, while a plain click moves it by 25000 (see
            // SalaryPlusClick).
            SetLongPress(btnSalaryPlus, () => { UpdateSalary(true, 250000); });
            SetLongPress(btnSalaryMinus, () => { UpdateSalary(false, 250000); });

            // The same 250000 step is exposed as OnLongClick so the controller's X button can
            // trigger it.
            btnSalaryPlus.OnLongClick                    = () => { UpdateSalary(true, 250000); };
            btnSalaryMinus.OnLongClick                   = () => { UpdateSalary(false, 250000); };

            var tapGestureRecognizer                    = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                // The salary picker popup opens only when the allowed range spans at least 500000.
                // With MinSalary 750000 and MaxSalary 925000 the range is 175000, so nothing opens
                // and only the +/- buttons work.
                if (MaxSalary - MinSalary >= 500000)
                {
                    await PopupNavigation.Instance.PushAsync(new AlertSalarySelection(SelectionBack, Salary, MinSalary, MaxSalary));
                }
            };
            
            stkSalarySelection.GestureRecognizers.Add(tapGestureRecognizer);

            // Clicking the salary label opens the same picker as tapping the surrounding layout,
            // under the same range check.
            lblSalary.OnClick                                            = async () =>
            {
                if (MaxSalary - MinSalary >= 500000)
                {
                    await PopupNavigation.Instance.PushAsync(new AlertSalarySelection(SelectionBack, Salary, MinSalary, MaxSalary));
                }
            };

            Render();

            SetButtonsEnabled();

            // Only stat lines with at least one game played are counted, so empty seasons do not
            // select a tab.
            int seasonCount     = Player.CareerStats.Count(x => x.Type == StatType.Season && x.GamePlayed > 0);
            int playoffsCount   = Player.CareerStats.Count(x => x.Type == StatType.Playoffs && x.GamePlayed > 0);
            int internationalCount = Player.CareerStats.Count(x => (x.Type == StatType.WorldJuniors || x.Type == StatType.WorldCup) && x.GamePlayed > 0);

            // The regular-season tab wins whenever there are season games, and is also the
            // fallback when the player has none of any type. With 0 season, 2 playoff and 1
            // international line, the playoffs tab is shown.
            if (seasonCount > 0 || (playoffsCount == 0 && internationalCount == 0))
            {
                badgeSeason.SetActive(true);
                SetSeasonStats(new List<StatType>{ StatType.Season });
            }
            else if (playoffsCount > 0)
            {
                badgePlayoffs.SetActive(true);
                SetSeasonStats(new List<StatType> { StatType.Playoffs });
            }
            else
            {
                badgeInternational.SetActive(true);
                SetSeasonStats(new List<StatType> { StatType.WorldJuniors, StatType.WorldCup });
            }
            // Controller rows are registered last, after the badges and buttons have been
            // configured above.
            SetGameController();
        }

        private async void SendOffer()
        {
            // The handler is async void, so exceptions are caught here and sent as a report tagged
            // with the player's name instead of escaping.
            try
            {
                if (Locked)
                {
                    await PopupNavigation.Instance.PushAsync(new Notification(Controller.GetMessage(Response.Invalid, Player.LastName), NotificationType.Error));
                }
                else
                {
                    // Only restricted free agents owned by another team go through the
                    // compensation dialogs; RFAs already on the user's team use the direct path
                    // below.
                    if (Player.IsRFA && Player.TeamID != UserTeam.ID)
                    {
                        List<string> btnTexts = new List<string>();
                        List<bool> btnLevels = new List<bool>();
                        // Compensation depends on the offered Salary and Year; a null result
                        // leaves hasPicks false, so no PROCEED button is offered.
                        var picks = League.RFACompensation(Salary, Year, UserTeam);

                        bool hasPicks = picks != null;

                        bool untradable = false;

                        if (hasPicks)
                        {
                            // The scan stops at the first pick that cannot be traded; one such
                            // pick is enough to block the offer.
                            foreach (Pick pick in picks)
                            {
                                if (!pick.Tradeable)
                                {
                                    untradable = true;
                                    break;
                                }
                            }
                        }

                        // PROCEED is added only when picks exist and all are tradeable, and CANCEL
                        // is always added last. In every branch without PROCEED, buttons[0] is
                        // therefore CANCEL.
                        if (hasPicks && !untradable)
						{
                            btnTexts.Add("PROCEED");
                            btnLevels.Add(false);
                        }
                        btnTexts.Add("CANCEL");
                        btnLevels.Add(true);

                        // An existing offer sheet is checked first and takes priority over the
                        // tradeable and untradeable cases.
                        if (Player.HasOfferSheet)
                        {
                            List<CustomButton> buttons = GetButtons(btnTexts, btnLevels);

                            string text = Player.FullName + " is already involved in another offer sheet" + Environment.NewLine;

							// The listed picks come from the estimate for this Salary and Year,
							// and those held by other teams are tagged with that team's city.
							foreach (Pick pick in League.RFACompensationEstimate(Salary, Year))
                            {
                                if (pick.Owner == UserTeam.ID)
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick";
                                }
                                else
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick - owned by " + League.GetTeam(pick.Owner).ShortCity;
                                }
                            }


                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, "Warning!", text, buttons, true, true));

							buttons[0].Clicked += async (_s, _e) =>
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            };
                        }
                        else if (hasPicks && !untradable)
						{
                            List<CustomButton> buttons = GetButtons(btnTexts, btnLevels);
                            string text = "You're about to make an offer to an RFA. Please note that these picks will need to be transfered to " + Player.LastName + "'s team" + Environment.NewLine;

                            // picks can be non-null but empty, in which case the text says that no
                            // pick is required.
                            if (picks.Count > 0)
                            {
                                foreach (Pick pick in picks)
                                {
                                    text += Environment.NewLine + pick;
                                }
                            }
                            else
                            {
                                text += Environment.NewLine + "No pick required";
                            }

                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, "Warning!", text, buttons, true, false));

                            // Here PROCEED is buttons[0] and CANCEL is buttons[1].
                            buttons[1].OnClick = async () =>
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            };

                            buttons[0].OnClick = async () =>
                            {
                                // On confirmation the offer is placed, the player's status is
                                // refreshed, and both the popup and this page are closed before
                                // the success toast is shown.
                                Hockey_Legacy_2.Model.Contract c = new Hockey_Legacy_2.Model.Contract(UserTeam.ID, Salary, Year, true, false, true);
                                Player.ContractOffer(c, UserTeam);

                                Player.UpdateStatusInfo();

                                await PopupNavigation.Instance.PopAsync(true);
                                Controller.Pop();
                                await PopupNavigation.Instance.PushAsync(new Notification("Offer sent", NotificationType.Success));
                            };

                        }
                        else if (untradable)
						{
                            List<CustomButton> buttons = GetButtons(btnTexts, btnLevels);
                            string text = "Some of the required picks are already involved in another offer sheet. Wait for a response before offering a contract to " + Player.FullName + Environment.NewLine;

							foreach (Pick pick in League.RFACompensationEstimate(Salary, Year))
                            {
                                if (pick.Owner == UserTeam.ID)
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick";
                                }
                                else
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick - owned by " + League.GetTeam(pick.Owner).ShortCity;
                                }
                            }

                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, "Warning!", text, buttons, true, true));

                            buttons[0].Clicked += async (_s, _e) =>
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            };
                        }
                        else
						{
                            List<CustomButton> buttons = GetButtons(btnTexts, btnLevels);
                            string text = "You need to have these picks in order to make an offer to " + Player.LastName + ". They also needs to be your own" + Environment.NewLine;

							foreach (Pick pick in League.RFACompensationEstimate(Salary, Year))
                            {
                                if (pick.Owner == UserTeam.ID)
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick";
                                }
                                else
                                {
                                    text += Environment.NewLine + pick.Year + " " + Controller.GetFullIntSuffix(pick.Round, true) + " round pick - owned by " + League.GetTeam(pick.Owner).ShortCity;
                                }
                            }

                            await PopupNavigation.Instance.PushAsync(new Notifications.Alert(UserTeam, "Warning!", text, buttons, true, true));

                            buttons[0].Clicked += async (_s, _e) =>
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            };
                        }
                    }
                    else
                    {
                        // Direct path: if the player still has a valid contract, the offer is
                        // marked as an extension before it is submitted.
                        Hockey_Legacy_2.Model.Contract c = new Hockey_Legacy_2.Model.Contract(UserTeam.ID, Salary, Year, true);
                        if (Player.HasValidContract())
                        {
                            c.IsExtension = true;
                        }
                        string error = Player.ContractOffer(c, UserTeam);

                        // ContractOffer signals success with an empty string; any other text is
                        // shown to the user as the error.
                        if (error == "")
                        {
                            Player.UpdateStatusInfo();
                            await PopupNavigation.Instance.PushAsync(new Notification("Offer sent", NotificationType.Success));
                            await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                            // Whichever callback this card was built with is notified before the
                            // page is popped.
                            UpdateList?.Invoke(Row);
                            OnOfferSend?.Invoke();

                            Controller.Pop();
                            await PopupNavigation.Instance.PopAsync(true);
                        }
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new Notification(error, NotificationType.Error));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Controller.SendExceptionFile(ex, "contractcard", Player.FullName);
            }
        }

        /// <summary>
        /// Callback from AlertSalarySelection; the chosen amount is stored as given, then the label
        /// and buttons are refreshed.
        /// </summary>
        private void SelectionBack(int salary)
        {
            Salary = salary;

            lblSalary.Text = Conv.ToString(Salary);

            SetButtonsEnabled();
        }

        private void AdjustClick()
        {
            // Resets Salary to the player's price for the current length, capped by CapSpace,
            // using the same formula SetMinMax uses at start.
            Salary = Math.Min(Player.GetMoneyFromYear(Math.Min(Year, MaxYear)), CapSpace);

            lblSalary.Text = Conv.ToString(Salary);

            SetButtonsEnabled();
        }

        private void SalaryPlusClick()
        {
            UpdateSalary(true, 25000);
        }

        private void SalaryMinusClick()
        {
            UpdateSalary(false, 25000);
        }

        /// <summary>
        /// Default lengths run from 1 to 7 years, or up to 8 when the player already belongs to the
        /// user's team. For a non-extension the cap is also limited by the player's maximum length.
        /// </summary>
        private void SetMinMax()
        {
            MaxYear = 7;
            MinYear = 1;

            if (UserTeam.ID == Player.TeamID)
            {
                MaxYear = 8;
            }

            if (!IsExtension)
            {
                MaxYear = Math.Min(MaxYear, Player.GetMaxLenght());

                // A maximum length of exactly 3 fixes MinYear at 3 and MaxSalary at 925000. For
                // example, an 8-year cap with GetMaxLenght 3 gives MaxYear 3, and an asking length
                // of 5 becomes Year 3.
                if (Player.GetMaxLenght() == 3)
                {
                    MinYear     = 3;
                    MaxSalary   = 925000;
                }
                else
                {
                    // Otherwise the salary ceiling is the lower of cap space and the league
                    // maximum. With CapSpace 4000000 and a league maximum of 12000000, MaxSalary
                    // is 4000000.
                    MaxSalary = Math.Min(CapSpace, League.MaxSalary);
                }
            }
            else
            {
                MaxSalary = Math.Min(CapSpace, League.MaxSalary);
            }

            Year = Math.Min(Year, MaxYear);

            MinSalary = League.MinSalary;

            // The starting salary is the player's price for the clamped length, limited by cap
            // space.
            Salary = Math.Min(Player.GetMoneyFromYear(Math.Min(Year, MaxYear)), CapSpace);
        }

        private void SetButtonsEnabled()
        {
            // Each limit is checked by equality, which works because UpdateYear and UpdateSalary
            // clamp to the exact bound. A button is disabled only when its value sits exactly on
            // its bound.
            if (Year == MinYear)
            {
                btnYearMinus.Disable(false);
            }
            else
            {
                btnYearMinus.Enable();
            }

            if (Year == MaxYear)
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

        private void YearPlusclick()
        {
            UpdateYear(true);
        }

        private void YearMinusClick()
        {
            UpdateYear(false);
        }

        private void UpdateYear(bool plus)
        {     
            if (plus)
            {
                // Year changes by one and is clamped into MinYear..MaxYear; a year click never
                // jumps further.
                Year = Math.Min(Year + 1, MaxYear);
            }                
            else
            {
                Year = Math.Max(Year - 1, MinYear);
            }

            SetButtonsEnabled();

            // Singular only for exactly 1: Year 2 shows "2 years" and Year 1 shows "1 year".
            lblYear.Text = Year.ToString() + (Year > 1 ? " years" : " year");

            SetLenghtLabel(Year);
        }

        /// <summary>
        /// The amount is 25000 for a click and 250000 for a long press. The result is clamped, so
        /// Salary 900000 plus 250000 with MaxSalary 925000 becomes 925000, which then disables the
        /// plus button.
        /// </summary>
        private void UpdateSalary(bool plus, int amount)
        {
            if (plus)
            {
                Salary = Math.Min(Salary + amount, MaxSalary);
            }                
            else
            {
                Salary = Math.Max(Salary - amount, MinSalary);
            }

            SetButtonsEnabled();

            lblSalary.Text = Conv.ToString(Salary);
        }
    }
}
