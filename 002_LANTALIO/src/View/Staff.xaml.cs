/*
 * Shows the team's staff screen, with a coaches tab, a scouts tab and, when the staff salary cap
 * is on, a budget tab that opens a salary popup instead of switching tabs. SetPage switches the
 * visible tab and builds that tab's widgets the first time it is shown, guarded by the two loaded
 * flags. The coaches tab holds two DataListViews: the team's employed coaches and the ten best
 * unemployed coaches. Row taps open an action alert or a contract card, whose callbacks come back
 * through RefreshCoaches. The scouts tab holds one ScoutItem per scout and refreshes through
 * Refresh. Both refresh paths end in SetGameController, which rebuilds the gamepad navigation from
 * the list views and items that exist at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microcharts;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Enumerable;
using HLMCore.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ProgressRing.Forms.Plugin;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Staff : HLMPage
    {
        /// <summary>
        /// Set by ConstructorCoach and checked by SetPage, so the coach widgets are built only
        /// once; later changes go through RefreshCoaches.
        /// </summary>
        bool CoachLoaded { get; set; }
        /// <summary>
        /// Same role as CoachLoaded for the scouts tab, set by ConstructorScouts and checked by
        /// SetPage.
        /// </summary>
        bool ScoutsLoaded { get; set; }
        /// <summary>
        /// Rebuilt by SetScoutList; the auto-assign handler walks it to update each item's
        /// assignment text.
        /// </summary>
        List<ScoutItem> ScoutItems { get; set; }
        /// <summary>
        /// Replaced each time SetEmployedCoaches runs; the press handlers read coach ids from it by
        /// row index, so they always use the current instance.
        /// </summary>
        DataListView EmployedCoachListView { get; set; }
        DataListView UnemployedCoachListView { get; set; }
        /// <summary>
        /// Current tab, Constant.StaffCoaches or Constant.StaffScouts; it drives tab visibility,
        /// the gamepad mapping and thumbstick scrolling.
        /// </summary>
        int Page { get; set; }

        /// <summary>
        /// The budget tab is added only when the staff cap is on; its click handler in
        /// SetUniqueGestures opens a popup rather than changing Page.
        /// </summary>
        public Staff(int page = Constant.StaffCoaches) : base(true)
        {
            InitializeComponent();
            ad.AddBlock();
            if (League.GameConfig.StaffCapDisabled)
            {
                bottomNav.AddPages(new List<string>() { "Coaches", "Scouts" });
            }
            else
            {
                bottomNav.AddPages(new List<string>() { "Coaches", "Scouts", "Budget" });
            }

            // The loaded flags are cleared after Render and before SetPage, so the SetPage call
            // below always builds the requested tab.
            Render();
            ScoutsLoaded = false;
            CoachLoaded = false;
            // The hire button opens the scout list and passes Refresh so the scouts tab is rebuilt
            // on return.
            btnHire.OnClick = BtnHire_Clicked;
            

            // Runs last because it needs the bottom nav and widgets above; it builds the requested
            // tab and its gamepad mapping.
            SetPage(page);
        }

        /// <summary>
        /// Clears and rebuilds the gamepad rows and handlers for the current Page. It must run
        /// again whenever a list view or scout item is replaced, because the rows keep references
        /// to the old instances.
        /// </summary>
        void SetGameController()
        {
            GameControllerArray.ClearRows();
            // Button X runs the long-click action of the focused item, whether it is a scout item
            // or a coach list row; any other focused type does nothing.
            ButtonX = () =>
            {
                var gamec = GameControllerArray.Get();
                if (gamec != null && gamec.GetType() == typeof(ScoutItem))
                {
                    ((ScoutItem)gamec).OnLongClick();
                }
                else if (gamec != null && gamec.GetType() == typeof(RowItem))
                {
                    ((RowItem)gamec).OnLongClick();
                }
            };
            // On the coaches tab, a horizontal deflection of at least 0.5 scrolls the focused list
            // sideways; otherwise the page scrolls by y. For example x = 0.3, y = -0.8 scrolls
            // vertically. On the scouts tab only y is used.
            LeftThumbStick= (float x, float y) =>
            {
                if (Page == Constant.StaffCoaches)
                {
                    if (Math.Abs(x) >= .5f)
                    {
                        var gamec = GameControllerArray.Get();
                        if (gamec != null && gamec.GetType() == typeof(RowItem))
                        {
                            // A focused row whose Meta is 0 scrolls the employed list; any other
                            // Meta value scrolls the unemployed list.
                            if (((RowItem)gamec).Meta == 0)
                            {
                                LayoutFactory.ScrollViewScrollX(EmployedCoachListView, stkCoachesListView, x);
                            }
                            else
                            {
                                LayoutFactory.ScrollViewScrollX(UnemployedCoachListView, stkUemployedCoachesListView, x);
                            }
                        }
                    }
                    else
                    {
                        LayoutFactory.ScrollViewScroll(svCoach, svCoachLayout, y);
                    }
                }
                else
                {
                    LayoutFactory.ScrollViewScroll(svScout, svScoutLayout, y);
                }
            };

            // The shoulders cycle through three stops: right goes coaches to scouts, then scouts
            // to the budget popup; left goes coaches to the budget popup and scouts to coaches.
            Shoulder = (left) =>
            {
                if (!left)
                {
                    if (Page == Constant.StaffCoaches)
                    {
                        SetPage(Constant.StaffScouts);
                    }
                    else if (Page == Constant.StaffScouts)
                    {
                        PopupNavigation.Instance.PushAsync(new AlertStaffSalaryNotification(OnBugdetExit));

                    }
                }
                else
                {
                    if (Page == Constant.StaffCoaches)
                    {
                        PopupNavigation.Instance.PushAsync(new AlertStaffSalaryNotification(OnBugdetExit));
                    }
                    else if (Page == Constant.StaffScouts)
                    {
                        SetPage(Constant.StaffCoaches);
                    }

                }
            };
            // Row order follows the layout: employed list, the view-more label, then the
            // unemployed list. Focus starts at row 0, column 0.
            if (Page == Constant.StaffCoaches)
            {
                GameControllerArray.ScrollView = svCoach;
                GameControllerArray.AddListview(EmployedCoachListView, false);
                GameControllerArray.AddRow(new List<IGameController>() { lblCoachViewMore });
                GameControllerArray.AddListview(UnemployedCoachListView, false);
                GameControllerArray.SetActive(0,0);
            }
            else
            {
                // Rows are the auto-assign label, the hire button, then one row per scout item in
                // container order. The cast relies on SetScoutList filling the container only with
                // ScoutItems.
                GameControllerArray.ScrollView = svScout;
                GameControllerArray.AddRow(new List<IGameController>() { lblAutoAssign});
                GameControllerArray.AddRow(new List<IGameController>() { btnHire });
                foreach (var item in scoutContainer.Children)
                {
                    GameControllerArray.AddRow(new List<IGameController>() { (ScoutItem)item  });
                }
                // Focus starts on the hire button, not on the first row.
                GameControllerArray.SetActive(btnHire);
            }
        }

        /// <summary>
        /// Builds the coaches tab once. It applies the theme font sizes and shows the expiring
        /// notice if any coach has a contract of length 0. Then it fills the info header and both
        /// lists.
        /// </summary>
        public void ConstructorCoach()
        {
            CoachLoaded = true;
            lblSalaryCoaches.FontSize = Controller.Theme.TextSize;
            lblRosterCoaches.FontSize = Controller.Theme.TextSize;
            lblCoachViewMore.FontSize = Controller.Theme.BigTextSize;
            // Null coaches and coaches without a contract are skipped, so an empty staff just
            // leaves the notice hidden.
            List<Coach> ExpiringCoaches = UserTeam.GetCoaches().Where(x => x != null && x.Contract != null && x.Contract.Lenght == 0).ToList();
            if (ExpiringCoaches.Count > 0)
            {
                lblExpiringInfo.IsVisible = true;
            }
            SetInfoCoaches();
            SetEmployedCoaches();
            SetUnemployedCoaches();
        }

        /// <summary>
        /// Builds the scouts tab once: fonts first, then the salary and roster header, the
        /// per-country counts and the scout rows.
        /// </summary>
        public void ConstructorScouts()
        {
            ScoutsLoaded = true;
            btnHire.FontAttributes = FontAttributes.Italic | FontAttributes.Bold;
            lblSalary.FontSize = Controller.Theme.TextSize;
            lblRoster.FontSize = Controller.Theme.TextSize;
            btnHire.FontSize = Controller.Theme.VeryBigTextSize;
            lblAutoAssign.FontSize = Controller.Theme.BigTextSize;
            SetInfo();
            SetCountryAssignmentInfo();
            SetScoutList();
            // Auto-assign is hidden when the current day does not allow scouting; nothing here
            // shows it again.
            if (!League.Today.Scouting)
            {
                lblAutoAssign.IsVisible = false;
            }
        }

        /// <summary>
        /// A value other than the two tab constants changes no visibility and builds nothing. It
        /// still rebuilds the gamepad mapping, which treats it like the scouts tab.
        /// </summary>
        void SetPage(int page)
        {
            Page = page;
            if (Page == Constant.StaffCoaches)
            {
                stkScout.IsVisible = false;
                stkCoaches.IsVisible = true;
                if (!CoachLoaded)
                {
                    ConstructorCoach();
                }
            }
            else if (Page == Constant.StaffScouts)
            {
                stkScout.IsVisible = true;
                stkCoaches.IsVisible = false;
                if (!ScoutsLoaded)
                {
                    ConstructorScouts();
                }
            }
            SetGameController();
        }

        /// <summary>
        /// Fills the employed coach list from the four staff slots. Column 0 holds the row index as
        /// text, which the press handlers parse back to look up the coach id with GetId.
        /// </summary>
        public void SetEmployedCoaches()
        {
            List<string[]> infos = new List<string[]>();
            List<int> ids = new List<int>();
            // 14 columns: contract is index 5, OVR index 6, and attributes start at index 7.
            // Attributes may hold at most 7 values before the color index runs past the array.
            string[] headers = { "", "NAME", "AGE", "ROLE", "STYLE", "CONTRACT", "OVR", "OFF", "DEF", "GOA", "PP", "PK", "DEV", "MATCH" };
            List<Color[]> color = new List<Color[]>();
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();
            int i = 0;
            List<Coach> coaches = new List<Coach>() { UserTeam.HeadCoach, UserTeam.AssociateCoach, UserTeam.AssistantCoach, UserTeam.MinorHeadCoach};
            // Empty slots are removed, so row indices are 0 to n-1 with no gaps; the order is
            // head, associate, assistant, minor head coach.
            coaches.RemoveAll(x => x == null);
            foreach (Coach item in coaches)
            {
                string contract = item.Contract.ToShortString();
                Color[] c = LayoutFactory.GenerateTextColorArray(headers.Length);
                FontAttributes[] f = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);

                // A contract length of 0 is shown as bold red "Expiring" in the contract column.
                if (item.Contract.Lenght == 0)
                {
                    contract = "Expiring";
                    f[5] = FontAttributes.Bold;
                    c[5] = Color.Red;
                }
                infos.Add(new string[]{
                   i.ToString(),
                   " " + item.ShortName,
                   item.Age.ToString(),
                   Controller.GetCoachingRoleString(item.EmployedRole),
                   Controller.GetPlayStyleString(item.Style),
                   contract,
                   item.OverallString(),
                   item.ToLetter(item.Offense),
                   item.ToLetter(item.Defense),
                   item.ToLetter(item.Goaltending),
                   item.ToLetter(item.PowerPlay),
                   item.ToLetter(item.PenaltyKill),
                   item.ToLetter(item.Development),
                   item.GetMatch(UserTeam.Status, UserTeam.PlayStyle) + "%"
                });
                ids.Add(item.Id);
                // Effective OVR colors: 9 is High, 4 to 8 is Medium, below 4 is Poor. For example,
                // Overall 7 gives Medium.
                if (item.Overall == 9)
                {
                    c[6] = Controller.GetColor(Motivation.High);
                }
                else if (item.Overall >= 7)
                {
                    c[6] = Controller.GetColor(Motivation.Medium);
                }
                else if (item.Overall >= 4)
                {
                    c[6] = Controller.GetColor(Motivation.Medium);
                }
                else if (item.Overall >= 1)
                {
                    c[6] = Controller.GetColor(Motivation.Poor);
                }
                else
                {
                    c[6] = Controller.GetColor(Motivation.Poor);
                }
                f[6] = FontAttributes.Bold;
                // Each attribute j colors column 7 + j: 8 or more is High, 4 to 7 is Medium, below
                // 4 is Poor. For example, Defense 5 at j = 1 colors column 8 Medium.
                for (int j = 0; j < item.Attributes.Length; j++)
                {
                    if (item.Attributes[j] >= 8)
                    {
                        c[7 + j] = Controller.GetColor(Motivation.High);
                    }
                    else if (item.Attributes[j] >= 6)
                    {
                        c[7 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (item.Attributes[j] >= 4)
                    {
                        c[7 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (item.Attributes[j] >= 2)
                    {
                        c[7 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    else
                    {
                        c[7 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    f[7 + j] = FontAttributes.Bold;
                }
                color.Add(c);
                fonts.Add(f);
                i++;
            }

            // The width and alignment arrays need one entry per header (14). The row-index column
            // gets width 0.
            EmployedCoachListView = new DataListView(infos, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            EmployedCoachListView.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.Contract),
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat) };
            EmployedCoachListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center};
            EmployedCoachListView.SetId(ids);
            EmployedCoachListView.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            EmployedCoachListView.TextColor = color;
            // Long column labels, in the same order as headers.
            EmployedCoachListView.SetInformations(new List<string>() { "", "Name", "Age", "Role", "Style", "Contract", "Overall", "Offense", "Defense", "Goaltending", "Power play", "Penalty kill", "Development", "Match" });
            EmployedCoachListView.FontAttributes = fonts;
            EmployedCoachListView.SetIsBounceEnabled(false);
            EmployedCoachListView.Press = EmployedCoachListViewPress;
            EmployedCoachListView.LongPress = EmployedCoachListViewLongPress;
            EmployedCoachListView.Build();

            // The previous list is removed before the new instance is added, so only one employed
            // list is ever in the container.
            stkCoachesListView.Children.Clear();
            stkCoachesListView.Children.Add(EmployedCoachListView);
        }

        /// <summary>
        /// Maps the pressed row's index text to a coach id and opens that coach's card.
        /// </summary>
        void EmployedCoachListViewLongPress(object o)
        {
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new CoachCard(League.GetCoach(EmployedCoachListView.GetId(row))));

        }

        /// <summary>
        /// Builds the action alert for an employed coach. Button order is NEGOTIATION (if
        /// expiring), PROMOTE (if allowed), FIRE, PROFILE.
        /// </summary>
        void EmployedCoachListViewPress(object o)
        {
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Coach c = League.GetCoach(EmployedCoachListView.GetId(row));
            bool canPromote = false;
            // An assistant can be promoted only while the head coach slot is empty.
            if (c.EmployedRole == CoachingRole.MajorAssistantCoach)
            {
                if (UserTeam.HeadCoach == null)
                {
                    canPromote = true;
                }
            }
            else if (c.EmployedRole == CoachingRole.MinorHeadCoach)
            {
                // The minor head coach can be promoted only while the staff is under the coach
                // limit and the contract is not expiring (a length of 0 means expiring).
                if (UserTeam.GetCoachCount() < League.MAX_COACH_TOTAL && c.Contract.Lenght > 0)
                {
                    canPromote = true;
                }
            }
            List<CustomButton> buttons = null;
            List<string> buttonsText = new List<string>();
            List<bool> bools = new List<bool>();
            buttonsText.Add("FIRE");
            buttonsText.Add("PROFILE");
            if (canPromote)
            {
                // Inserting at 0 after PROMOTE puts NEGOTIATION first.
                buttonsText.Insert(0, "PROMOTE");
            }
            if (c.Contract.Lenght == 0)
            {
                buttonsText.Insert(0, "NEGOTIATION");
            }
            // One false flag per button, passed to GetButtons.
            for (int i = 0; i < buttonsText.Count; i++)
            {
                bools.Add(false);
            }
            buttons = LayoutFactory.GetButtons(buttonsText, bools);
            // meta is the index of the next button to wire and follows the insert order above. For
            // an expiring, promotable coach: negotiate 0, promote 1, fire 2, profile 3. For
            // neither case: fire 0, profile 1.
            int meta = 0;
            if (c.Contract.Lenght == 0)
            {
                buttons[0].OnClick = OnNegotiate;
                meta++;
            }
            if (canPromote)
            {
                buttons[meta].OnClick = OnPromote;
                meta++;
            }
            buttons[meta].OnClick = OnFire;
            buttons[meta + 1].OnClick = OnProfile;
            Controller.PushNotification(new LANTALIO.Notifications.Alert(UserTeam, c.FullName, "",
                buttons, false, true));
            // Closes the alert before opening the contract card; the card's callback rebuilds the
            // coach lists.
            async void OnNegotiate()
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                Controller.Push(new CoachCard(c, () =>
                {
                    RefreshCoaches();
                }));
            }
            async void OnPromote()
            {
                // The default target role is Head. The minor head coach moves up to an assistant
                // slot instead when the associate or assistant slot is empty.
                CoachingRole cr = CoachingRole.MajorHeadCoach;
                if (c.EmployedRole == CoachingRole.MinorHeadCoach)
                {
                    if (UserTeam.AssociateCoach == null || UserTeam.AssistantCoach == null)
                    {
                        cr = CoachingRole.MajorAssistantCoach;
                    }
                }
                // For an assistant coach cr stays MajorHeadCoach. The lists are refreshed before
                // the alert is closed.
                c.Promote(cr, UserTeam);
                RefreshCoaches();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            // Closes the action alert, then asks for confirmation with a Yes button wired to
            // OnFireOK.
            async void OnFire()
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                var l = LayoutFactory.GetYesButton();
                l[0].OnClick = OnFireOK;
                await Controller.PushNotification(new LANTALIO.Notifications.Alert(Hockey_Legacy_2.Model.League.ActiveTeam, "Are you sure?", "",
                                l, false, false));
            }

            // Fires the coach and rebuilds the lists, then closes the confirmation and shows a
            // success notice with the name captured before firing.
            async void OnFireOK()
            {
                c.Fire();
                RefreshCoaches();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(
                        new LANTALIO.Notifications.Notification(c.FullName + " has been fired", NotificationType.Success), true);
            }
            // Closes the alert and opens the coach card without a refresh callback, since viewing
            // changes nothing.
            async void OnProfile()
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                Controller.Push(new CoachCard(c));
            }
        }
        /// <summary>
        /// Same row-to-id lookup as the employed list, against the unemployed list's ids.
        /// </summary>
        void UnemployedCoachListViewLongPress(object o)
        {
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new CoachCard(League.GetCoach(UnemployedCoachListView.GetId(row))));
        }

        /// <summary>
        /// Lists at most ten unemployed coaches from the whole league, highest Overall first; fewer
        /// are shown if fewer exist. It shows Role instead of EmployedRole, plus the asking
        /// contract and team interest.
        /// </summary>
        public void SetUnemployedCoaches()
        {
            List<string[]> infos = new List<string[]>();
            List<int> ids = new List<int>();
            // 15 columns: INTEREST at index 6 shifts OVR to index 7 and attributes to 8 + j, one
            // column later than the employed list.
            string[] headers = { "", "NAME", "AGE", "ROLE", "STYLE", "CONTRACT", "INTEREST", "OVR", "OFF", "DEF", "GOA", "PP", "PK", "DEV", "MATCH" };
            List<Color[]> color = new List<Color[]>();
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();
            int i = 0;
            foreach (Coach item in League.CoachList.Where(x => !x.Employed).OrderByDescending(x => x.Overall).Take(10))
            {
                infos.Add(new string[]{
                                i.ToString(),
                                " " + item.ShortName,
                                item.Age.ToString(),
                                Controller.GetCoachingRoleString(item.Role),
                                Controller.GetPlayStyleString(item.Style),
                                item.GetAskingContractString(),
                                item.TeamInterest.ToString(),
                                item.OverallString(),
                                item.ToLetter(item.Offense),
                                item.ToLetter(item.Defense),
                                item.ToLetter(item.Goaltending),
                                item.ToLetter(item.PowerPlay),
                                item.ToLetter(item.PenaltyKill),
                                item.ToLetter(item.Development),
                                item.GetMatch(UserTeam.Status, UserTeam.PlayStyle) + "%"
                            });
                ids.Add(item.Id);
                Color[] c1 = LayoutFactory.GenerateTextColorArray(headers.Length);
                FontAttributes[] f = LayoutFactory.GenerateFontAttributeArray(headers.Length, FontAttributes.None);
                // Same OVR tiers as the employed list, written to column 7.
                if (item.Overall == 9)
                {
                    c1[7] = Controller.GetColor(Motivation.High);
                }
                else if (item.Overall >= 7)
                {
                    c1[7] = Controller.GetColor(Motivation.Medium);
                }
                else if (item.Overall >= 4)
                {
                    c1[7] = Controller.GetColor(Motivation.Medium);
                }
                else if (item.Overall >= 1)
                {
                    c1[7] = Controller.GetColor(Motivation.Poor);
                }
                else
                {
                    c1[7] = Controller.GetColor(Motivation.Poor);
                }
                f[7] = FontAttributes.Bold;
                // Same attribute tiers as the employed list, written to column 8 + j; Attributes
                // may hold at most 7 values here.
                for (int j = 0; j < item.Attributes.Length; j++)
                {
                    if (item.Attributes[j] >= 8)
                    {
                        c1[8 + j] = Controller.GetColor(Motivation.High);
                    }
                    else if (item.Attributes[j] >= 6)
                    {
                        c1[8 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (item.Attributes[j] >= 4)
                    {
                        c1[8 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (item.Attributes[j] >= 2)
                    {
                        c1[8 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    else
                    {
                        c1[8 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    f[8 + j] = FontAttributes.Bold;
                }
                color.Add(c1);
                fonts.Add(f);
                i++;
            }

            // Width and alignment have 15 entries each; the interest column uses the Six width.
            UnemployedCoachListView = new DataListView(infos, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            UnemployedCoachListView.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat),
                Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.Contract), Controller.GetListWidth(ListWidth.Six),
                Controller.GetListWidth(ListWidth.DoubleStat),Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.TripleStat) };
            UnemployedCoachListView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center,
                TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            UnemployedCoachListView.SetId(ids);
            UnemployedCoachListView.SetInformations(new List<string>() { "", "Name", "Age", "Role", "Style", "Contract", "Interest", "Overall", "Offense", "Defense", "Goaltending", "Power play", "Penalty kill", "Development", "Match" });
            UnemployedCoachListView.HeaderBackgroundColor = Controller.GetSecondaryColor(UserTeam);
            UnemployedCoachListView.TextColor = color;
            UnemployedCoachListView.FontAttributes = fonts;
            UnemployedCoachListView.SetIsBounceEnabled(false);
            UnemployedCoachListView.Press = ListView_ItemTapped;
            UnemployedCoachListView.LongPress = UnemployedCoachListViewLongPress;
            UnemployedCoachListView.Build();
            // Replaces any previous unemployed list in its container.
            stkUemployedCoachesListView.Children.Clear();
            stkUemployedCoachesListView.Children.Add(UnemployedCoachListView);
        }

        /// <summary>
        /// Runs the hiring check for the tapped coach. On success it opens the contract card with
        /// RefreshCoaches as callback; otherwise it shows the error text for that response.
        /// </summary>
        async void ListView_ItemTapped(object o)
        {
            int row = Convert.ToInt32(((IOnClick)o).Text);
            Coach c = League.GetCoach(UnemployedCoachListView.GetId(row));
            Response response = Verification.CheckCoaches(c, UserTeam);
            if (response == Response.Ok || response == Response.Ok)
            {
                Controller.Push(new CoachCard(c, () =>
                {
                    RefreshCoaches();
                }));
            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LANTALIO.Notifications.Notification(Controller.GetMessage(response, c.ShortName), NotificationType.Error), true);
            }
        }

        /// <summary>
        /// Rebuilds all scout rows from the team's scout list, sorted by country and, within a
        /// country, by descending sum of Region values. ScoutItems is recreated so it matches the
        /// container.
        /// </summary>
        public void SetScoutList()
        {
            ScoutItems = new List<ScoutItem>();
            scoutContainer.Children.Clear();
            foreach (Scout item in UserTeam.ScoutList.OrderBy(x => x.Country).ThenByDescending(x => x.Region.Sum()))
            {
                ScoutItem scoutItem = new ScoutItem();
                scoutItem.SetScout(item);
                scoutItem.SetCountry(item.Country);
                // Each item gets Refresh, so changes it makes rebuild the whole scouts tab.
                scoutItem.Refresh = Refresh;
                scoutItem.OnLongClick = OnClick;
                // A local function per iteration captures that iteration's scout, so each item's
                // long click acts on its own scout.
                void OnClick()
                {
                    if (item.Employed)
                    {
                        Controller.Push(new ScoutCard(item, false, null));
                    }
                    else
                    {
                        // An unemployed scout can be opened for hiring only while employed scouts
                        // are fewer than MAX_SCOUT_TOTAL; at the limit an error is shown.
                        if (UserTeam.ScoutList.Count(x => x.Employed) >= League.MAX_SCOUT_TOTAL)
                        {
                            Controller.Notification("You already have " + League.MAX_SCOUT_TOTAL + " scouts", NotificationType.Error);
                        }
                        else
                        {
                            Controller.Push(new ScoutCard(item, true, Refresh));
                        }
                    }
                }
                scoutContainer.Children.Add(scoutItem);
                ScoutItems.Add(scoutItem);
            }
        }

        /// <summary>
        /// Rebuilds the scouts header, country counts and rows, then the gamepad mapping, which
        /// holds references to the replaced items.
        /// </summary>
        public void Refresh()
        {
            SetInfo();
            SetCountryAssignmentInfo();
            SetScoutList();
            SetGameController();
        }

        /// <summary>
        /// Shows scout salary as "used/cap" and employed scouts against the maximum; the salary row
        /// is hidden when the staff cap is disabled.
        /// </summary>
        public void SetInfo()
        {
            lblSalary.Text = Conv.ToString(UserTeam.ScoutSalary()) + "/" + Conv.ToString(UserTeam.GetScoutSalaryCap());
            if (League.GameConfig.StaffCapDisabled)
            {
                stkSalary.IsVisible = false;
            }
            lblRoster.Text = UserTeam.ScoutList.Where(x => x.Employed).Count() + "/" + League.MAX_SCOUT_TOTAL + " scouts";
        }

        /// <summary>
        /// Fills the coaches header and the six boost rings. The roster count turns red when
        /// HasValidCoaches is false and white otherwise.
        /// </summary>
        public void SetInfoCoaches()
        {
            lblSalaryCoaches.Text = Conv.ToString(UserTeam.GetCoachSalaryCapHit()) + "/" + Conv.ToString(UserTeam.GetCoachSalaryCap());

            if (League.GameConfig.StaffCapDisabled)
            {
                stkSalaryCoaches.IsVisible = false;
            }
            lblRosterCoaches.Text = UserTeam.GetCoachCount() + "/" + League.MAX_COACH_TOTAL + " coaches";
            if (!UserTeam.HasValidCoaches())
            {
                lblRosterCoaches.TextColor = Color.Red;
            }
            else
            {
                lblRosterCoaches.TextColor = Color.White;
            }
            // Maps a boost to a ring fraction with (boost + 2.5) / 4: -2.5 gives 0, 0 gives 0.625,
            // 1.5 gives 1. Values outside -2.5 to 1.5 fall outside 0 to 1.
            Offense.Percent = ((UserTeam.GetCoachBoost(0) + 2.5f) / 4);
            Defense.Percent = ((UserTeam.GetCoachBoost(1) + 2.5f) / 4);
            Goaltending.Percent = ((UserTeam.GetCoachBoost(2) + 2.5f) / 4);
            PowerPlay.Percent = ((UserTeam.GetCoachBoost(3) + 2.5f) / 4);
            PenaltyKill.Percent = ((UserTeam.GetCoachBoost(4) + 2.5f) / 4);
            Development.Percent = ((UserTeam.GetCoachBoost(5) + 2.5f) / 4);
            // Boost indices 0 to 5 follow the ring order used for Percent above.
            Offense.Number = BoostToString(UserTeam.GetCoachBoost(0));
            Offense.SetNumberFontSize(17);
            Defense.Number = BoostToString(UserTeam.GetCoachBoost(1));
            Defense.SetNumberFontSize(17);
            Goaltending.Number = BoostToString(UserTeam.GetCoachBoost(2));
            Goaltending.SetNumberFontSize(17);
            PowerPlay.Number = BoostToString(UserTeam.GetCoachBoost(3));
            PowerPlay.SetNumberFontSize(17);
            PenaltyKill.Number = BoostToString(UserTeam.GetCoachBoost(4));
            PenaltyKill.SetNumberFontSize(17);
            Development.Number = BoostToString(UserTeam.GetCoachBoost(5));
            Development.SetNumberFontSize(17);
        }

        /// <summary>
        /// Formats a boost with one decimal and a leading plus when it is positive: 0.5 gives
        /// "+0.5", 0 gives "0.0" and -0.3 gives "-0.3".
        /// </summary>
        string BoostToString(float boost)
        {
            if (boost > 0)
            {
                return "+" + boost.ToString("0.0");
            }
            return boost.ToString("0.0");
        }

        /// <summary>
        /// Shows each country label as assigned scouts over MAX_SCOUT_REGION, for example "2/3"
        /// when two scouts are assigned and the maximum is 3.
        /// </summary>
        public void SetCountryAssignmentInfo()
        {
            lblCan.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.CAN) + "/" + League.MAX_SCOUT_REGION;
            lblUsa.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.USA) + "/" + League.MAX_SCOUT_REGION;
            lblSwe.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.SWE) + "/" + League.MAX_SCOUT_REGION;
            lblFin.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.FIN) + "/" + League.MAX_SCOUT_REGION;
            lblRus.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.RUS) + "/" + League.MAX_SCOUT_REGION;
            lblCze.Text = UserTeam.NbScout(Hockey_Legacy_2.Enumerable.Country.WRD) + "/" + League.MAX_SCOUT_REGION;
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            // The hire text color is derived from the button's background, so it must be set after
            // the line that sets that background.
            btnHire.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnHire.TextColor = Controller.GetTextColor(btnHire.BackgroundColor);
            lblCoachViewMore.TextColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            lblAutoAssign.TextColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            stkFlags.BackgroundColor = Theme.DrawerSelectedColor;
            lblCan.TextColor = Theme.MainTextColor;
            lblUsa.TextColor = Theme.MainTextColor;
            lblRus.TextColor = Theme.MainTextColor;
            lblSwe.TextColor = Theme.MainTextColor;
            lblFin.TextColor = Theme.MainTextColor;
            lblCze.TextColor = Theme.MainTextColor;
            frameRating.BackgroundColor = Theme.ItemColor;
        }

        /// <summary>
        /// Sets the page title and passes it to the controller.
        /// </summary>
        public override void SetText()
        {
            Title = "Staff";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {

        }

        public override void SetGestures()
        {

        }

        /// <summary>
        /// Wires the auto-assign label, the tab buttons and the view-more label. The budget tab
        /// handler is added only when the staff cap is on, matching the tabs added in the
        /// constructor.
        /// </summary>
        public override void SetUniqueGestures()
        {
            base.SetUniqueGestures();
            // Auto-assign changes the league's scout assignments, then updates each existing
            // item's text and the country counts without rebuilding the rows.
            lblAutoAssign.OnClick = async () =>
            {
                League.ScoutAutoAssign();
                foreach (ScoutItem item in ScoutItems)
                {
                    item.SetAssignmentText();
                }
                SetCountryAssignmentInfo();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(
                                new LANTALIO.Notifications.Notification("Scouts assigned", NotificationType.Success), true);

            };
            bottomNav.SetOnClick(Constant.StaffCoaches, () =>
            {
                SetPage(Constant.StaffCoaches);
            });
            bottomNav.SetOnClick(Constant.StaffScouts, () =>
            {
                SetPage(Constant.StaffScouts);
            });
            if (!League.GameConfig.StaffCapDisabled)
            {
                bottomNav.SetOnClick(Constant.StaffFinance, () =>
                {
                    PopupNavigation.Instance.PushAsync(new AlertStaffSalaryNotification(OnBugdetExit));
                }, false);
            }
            // Opens the full coach list and passes RefreshCoaches, so a hire made there rebuilds
            // this tab on return.
            lblCoachViewMore.OnClick += () =>
            {
                Controller.Push(new Lists.CoachList(RefreshCoaches));
            };
        }

        /// <summary>
        /// Opens the scout hiring list with Refresh as its return callback.
        /// </summary>
        private void BtnHire_Clicked()
        {
            Controller.Push(new ScoutList(Refresh));
        }

        public override void SetToolbar()
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Called when the budget popup closes; it updates both salary headers but does not rebuild
        /// any list.
        /// </summary>
        void OnBugdetExit()
        {
            SetInfo();
            SetInfoCoaches();
        }

        /// <summary>
        /// Rebuilds the coach header and both lists, then the gamepad mapping, because the old list
        /// view instances it referenced have been replaced.
        /// </summary>
        void RefreshCoaches()
        {
            SetInfoCoaches();
            SetEmployedCoaches();
            SetUnemployedCoaches();
            SetGameController();
        }
    }
}
