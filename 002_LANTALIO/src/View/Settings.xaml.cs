/*
 * Builds the settings screen used in three situations: editing settings from the main menu,
 * editing the running league's settings in-game, and choosing options before starting a new career
 * (normal, expansion, fantasy or challenge). A constructor picks the Config object the controls
 * will write into and decides which sections are shown. Tapping a section, or activating its label
 * with a game controller, builds that section's SettingItem rows on demand and pushes them in a
 * GenericView. Every row's callback writes straight into the shared Config. From the main menu
 * that Config is saved when the pushed view disappears; in a new career it is handed to
 * Controller.NewCareer by the start button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using PCLStorage;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Enumerable;

namespace LANTALIO.View
{
    using Config = Hockey_Legacy_2.Model.Config;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : HLMPage
    {
        /// <summary>
        /// Declared here but never read or written elsewhere in this class.
        /// </summary>
        private int SettingIndex { get; set; }
        /// <summary>
        /// Team whose colours tint the buttons, sliders and toolbar; for a new career it is the
        /// chosen team, otherwise the user's team.
        /// </summary>
        private Team Team { get; set; }
        /// <summary>
        /// League teams passed to NewCareer. Only the expansion and fantasy constructors set it,
        /// and SetGameController adds the roster row only when it is non-null.
        /// </summary>
        private List<Team> Teams { get; set; }
        /// <summary>
        /// True when opened through Settings(bool), which edits existing settings; false for the
        /// new-career constructors. Combined with IsMainMenu as "!IsSetting || IsMainMenu" to show
        /// options that can only be chosen before a league exists.
        /// </summary>
        private bool IsSetting { get; set; }
        /// <summary>
        /// Config every row callback writes into. It is League.GameConfig in-game,
        /// Controller.App.GeneralGameConfig from the main menu, or a Config built from
        /// GeneralGameConfig for a new career.
        /// </summary>
        private Config Config { get; set; }
        /// <summary>
        /// True only when the page was opened from the main menu; it is what makes the pushed
        /// category views save Config when they close.
        /// </summary>
        private bool IsMainMenu { get; set; }
        /// <summary>
        /// These SettingItem fields are reassigned each time their category page is built, so they
        /// point at the most recently built rows. They are null until that category has been opened
        /// once, which is why the theme toggle and the challenge lock reach them through ?.
        /// </summary>
        private SettingItem autosave { get; set; }
        private SettingItem startInJune { get; set; }
        private SettingItem generatedNames { get; set; }
        private SettingItem simulationSpeed { get; set; }
        private SettingItem keepRetired { get; set; }
        private SettingItem leagueScoring { get; set; }
        private SettingItem salaryDemand { get; set; }
        private SettingItem salaryCapIncrease { get; set; }
        private SettingItem imperialSystem { get; set; }
        private SettingItem overseaPlayer { get; set; }
        private SettingItem reminderNotification { get; set; }
        private SettingItem contractNotification { get; set; }
        private SettingItem injuryNotification { get; set; }
        private SettingItem recoveryNotification { get; set; }
        private SettingItem salaryCap { get; set; }
        private SettingItem championNotification { get; set; }
        private SettingItem prospectProgression { get; set; }
        private SettingItem playoffsDifficulty { get; set; }
        private SettingItem enableStats { get; set; }
        private SettingItem defaultRoster { get; set; }
        private SettingItem createdPlayer { get; set; }
        private SettingItem autoSignScout { get; set; }
        private SettingItem tradeAlert { get; set; }
        private SettingItem autoTrade { get; set; }
        private SettingItem staticSalaryCap { get; set; }
        private SettingItem forceTrade { get; set; }
        private SettingItem autoAiTrade { get; set; }
        private SettingItem hideValue { get; set; }
        private SettingItem tradeDifficulty { get; set; }
        private SettingItem autoSignUser { get; set; }
        private SettingItem autoSignFreeAgent { get; set; }
        private SettingItem autoSignCoaches { get; set; }
        private SettingItem forceSign { get; set; }
        private SettingItem enableInjuries { get; set; }
        private SettingItem callUpOnInjury { get; set; }
        private SettingItem minorLeague { get; set; }
        private SettingItem injuryFrequency { get; set; }
        private SettingItem detailedList { get; set; }
        private SettingItem rookieGeneration { get; set; }
        private SettingItem managerName { get; set; }
        private SettingItem updateLineupOnTrade { get; set; }
        private SettingItem updateLineupOnSigning { get; set; }
        private SettingItem pointSystem { get; set; }
        private SettingItem sounds { get; set; }
        private SettingItem staffCap { get; set; }
        private SettingItem confirmTrade { get; set; }
        private SettingItem penaltyFrequency { get; set; }
        /// <summary>
        /// Set by the expansion constructor; an expansion career hides the start-date choice and
        /// always starts in June.
        /// </summary>
        private bool Expansion { get; set; }
        /// <summary>
        /// Set only by the fantasy constructor, which makes the start button take the NewCareer
        /// overload that receives FantasyOriginalOrder.
        /// </summary>
        private bool Fantasy { get; set; }
        /// <summary>
        /// Challenge being played. The challenge constructor sets it before Constructor(team) runs
        /// so the challenge presets are applied; Constructor() copies League.Challenge into it.
        /// When non-null, GetSettingAction disables the locked rows.
        /// </summary>
        private Challenge Challenge { get; set; }
        /// <summary>
        /// Team order supplied by the fantasy constructor and forwarded unchanged to
        /// Controller.NewCareer.
        /// </summary>
        private List<Team> FantasyOriginalOrder { get; set; }

        /// <summary>
        /// Opens the page to edit existing settings; isMainMenu chooses between the app-wide config
        /// and the running league's config.
        /// </summary>
        public Settings(bool isMainMenu) : base(true)
        {
            // IsMainMenu must be set before Constructor() runs, because Constructor() branches on
            // it to pick the Config and the visible sections.
            IsMainMenu = isMainMenu;
            InitializeComponent();
            // Constructor() runs after InitializeComponent because it touches XAML elements such
            // as btnBack and settingAccount, which are only created there.
            Constructor();
            SetGameController();
        }

        /// <summary>
        /// New-career constructor for a normal or expansion league; expansion only changes the
        /// start date and the NewCareer arguments.
        /// </summary>
        public Settings(Team team, List<Team> teams, bool expansion) : base(true)
        {
            Teams = teams;
            InitializeComponent();
            // Expansion is assigned before Constructor(team) runs, but Constructor(team) does not
            // read it; it is read later by GetGeneralSettings and Settings_Clicked.
            Expansion = expansion;
            Constructor(team);
            SetGameController();
        }

        /// <summary>
        /// Fantasy new-career constructor; Fantasy is set to true here and nowhere else.
        /// </summary>
        public Settings(Team team, List<Team> teams, List<Team> originalFantasyOrder) : base(true)
        {
            Teams = teams;
            FantasyOriginalOrder = originalFantasyOrder;
            InitializeComponent();
            Fantasy = true;
            Constructor(team);
            SetGameController();
        }

        /// <summary>
        /// Challenge new-career constructor. The challenge's own team is used, and Teams stays
        /// null, so the roster section is left out of controller navigation.
        /// </summary>
        public Settings(Challenge challenge) : base(true)
        {
            InitializeComponent();
            // Must come before Constructor(Challenge.Team), whose preset block only runs when
            // Challenge is non-null.
            Challenge = challenge;
            Constructor(Challenge.Team);
            SetGameController();
        }

        /// <summary>
        /// Rebuilds the controller navigation grid for the main list of sections. The first
        /// constructors call it once, and the back button calls it again each time the main list is
        /// shown. It does nothing while mainLayout is hidden, so the grid stays as it was.
        /// </summary>
        private void SetGameController()
        {
            // Left-stick vertical movement scrolls the section list; the x axis is ignored.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            };

            GameControllerArray.ScrollView = sv;
            // Rows are cleared first because this runs again on every back press, and appending to
            // the old rows would duplicate entries.
            GameControllerArray.ClearRows();

            if (mainLayout.IsVisible)
            {
                GameControllerArray.AddRow(new List<IGameController>{lblGeneral});
                GameControllerArray.AddRow(new List<IGameController>{lblPerformance});
                
                // The roster row depends on Teams, not on whether settingsRoster is visible. From
                // the main menu the roster section is visible, but Teams is null, so the
                // controller cannot reach it.
                if (Teams != null)
                {
                    GameControllerArray.AddRow(new List<IGameController>{lblRoster});
                }
                
                GameControllerArray.AddRow(new List<IGameController>{lblNotification});
                GameControllerArray.AddRow(new List<IGameController>{lblTrade});
                GameControllerArray.AddRow(new List<IGameController>{lblFreeAgency});

                // Injury and account rows follow the visibility the constructors set: injuries are
                // hidden for challenges, and the account section is shown only from the main menu.
                if (settingInjuries.IsVisible)
                {
                    GameControllerArray.AddRow(new List<IGameController>{lblInjuries});
                }

                if (settingAccount.IsVisible)
                {
                    GameControllerArray.AddRow(new List<IGameController>{lblAccount});
                }

                // The new-career button always gets a row, even in settings mode where
                // Constructor() hides it.
                GameControllerArray.AddRow(new List<IGameController>{btnNewCareer});
                // Puts controller focus on the first row, the General section.
                GameControllerArray.SetActive(0, 0);
            }
        }

        /// <summary>
        /// Set-up for editing existing settings, called by Settings(bool) after IsMainMenu is
        /// known.
        /// </summary>
        private void Constructor()
        {
            Team = UserTeam;
            // Team must be assigned before Render so the page draws with the user's team.
            Render();

            btnNewCareer.IsVisible = false;
            IsSetting = true;

            btnBack.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnBack.TextColor = Controller.GetTextColor(btnBack.BackgroundColor);
            btnBack.HorizontalOptions = LayoutOptions.FillAndExpand;

            if (!IsMainMenu)
            {
                // In-game edits write into the running league's config directly, so changes take
                // effect without being saved here.
                Config = League.GameConfig;
            }
            else
            {
                Config = Controller.App.GeneralGameConfig;
            }

            // Picks up the active league challenge. GetSettingAction then locks the
            // difficulty-related rows, so a running challenge's settings cannot be altered.
            Challenge = League.Challenge;

            if (!IsMainMenu)
            {
                // In-game the roster section and its separator are hidden, because edited and
                // created players only matter when a league is created.
                settingsRoster.IsVisible = false;
                separatorRoster.IsVisible = false;
            }
            else
            {
                settingAccount.IsVisible = true;
            }

            Controller.App.SetContentWidth(xLayout, 0);
            // The developer section appears in dev mode or for the account named "dev_account".
            settingDeveloper.IsVisible = Controller.App.DevMode || Controller.UserConfig.Username == "dev_account";

            if (League.Challenge != null)
            {
                settingInjuries.IsVisible = false;
            }
        }

        /// <summary>
        /// Set-up shared by the new-career constructors; it prepares a fresh Config and the start
        /// button.
        /// </summary>
        private void Constructor(Team team)
        {
            Team = team;
            Render();
            IsSetting = false;
            // New careers start from the app-wide defaults held in GeneralGameConfig.
            Config = new Config(Controller.App.GeneralGameConfig);

            // Challenges overwrite the player-adjustable values with fixed presets.
            // GetSettingAction disables the matching rows, so these values show but cannot be
            // changed.
            if (Challenge != null) //Load challenge setting
            {
                Config.EditedPlayers = true;
                Config.CustomPlayer = false;
                Config.SalaryIncrease = 1f;
                Config.Scoring = 2;
                Config.SalaryDemand = 1;
                Config.TradeDifficulty = 1.1f;
                Config.ForceTrade = false;
                Config.ForceSign = false;
                Config.Injury = true;
                Config.InjuryFrequency = 2;
                // KeepRetired 0 is the "Don't keep" choice in the Retired Players drop-down, and
                // Scoring 2 and SalaryDemand 1 are slider positions.
                Config.KeepRetired = 0;
                Config.RookieGenerationFactor = 3;
                Config.PenaltyFrequency = 1;
                Config.ProspectProgression = 0;
                Config.SalaryCap = true;
                Config.StaffCapDisabled = false;
            }

            // Without the Pro version the simulation day time is forced to 300, which the
            // Simulation Speed slider shows as position 2 (5 - 300/100).
            if (!Controller.App.Pro)
            {
                Config.DayTime = 300;
            }

            // IsSetting is false for every caller of this method, so the start button is always
            // visible here.
            btnNewCareer.IsVisible = !IsSetting;
            btnNewCareer.BackgroundColor = Controller.PrimaryColorFromBackground(team, Theme.ContentColor);
            btnNewCareer.TextColor = Controller.GetTextColor(btnNewCareer.BackgroundColor);
            btnNewCareer.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The start button creates the career with the Config as it stands when it is pressed.
            btnNewCareer.OnClick = Settings_Clicked;

            btnBack.BackgroundColor = Controller.PrimaryColorFromBackground(team, Theme.ContentColor);
            btnBack.TextColor = Controller.GetTextColor(btnBack.BackgroundColor);
            btnBack.HorizontalOptions = LayoutOptions.FillAndExpand;

            Controller.App.SetContentWidth(xLayout, 0);
            settingDeveloper.IsVisible = Controller.App.DevMode || Controller.UserConfig.Username == "dev_account";

            if (Challenge != null)
            {
                settingsRoster.IsVisible = false;
                settingInjuries.IsVisible = false;
            }

            // Re-enables the navigation gesture for this page; OnDisappearing and the back button
            // do the same.
            Controller.IsGestureEnabled(true, this);
        }

        /// <summary>
        /// Creates the new career behind a "Please wait..." popup. The popup is pushed and awaited
        /// first so it is on screen before NewCareer runs, and it is popped once NewCareer returns.
        /// </summary>
        private async void Settings_Clicked()
        {
            await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));
            
            // Fantasy careers always start in June and use the overload that takes the original
            // team order; Expansion and Challenge are not passed on that path.
            if (Fantasy)
            {
                Config.StartInSeptember = false;
                Controller.NewCareer(Team, Teams, Config, FantasyOriginalOrder);   
            }
            else
            {
                // The expansion override is applied here as well as by hiding the start-date row,
                // so a value left in the defaults cannot start an expansion career in September.
                if (Expansion)
                {
                    Config.StartInSeptember = false; //Expansion draft is in June
                }
                
                // Challenge is null unless the challenge constructor was used.
                Controller.NewCareer(Team, Teams, Config, Expansion, Challenge);
            }

            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Applies the current theme to the main section list: labels, section backgrounds,
        /// separators and icon frames. The Dark Theme toggle calls it again after switching themes
        /// so the page underneath updates too.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ItemColor;
            sv.BackgroundColor = Theme.ItemColor;

            lblGeneral.TextColor = Theme.MainTextColor;
            lblPerformance.TextColor = Theme.MainTextColor;
            lblRoster.TextColor = Theme.MainTextColor;
            lblNotification.TextColor = Theme.MainTextColor;
            lblTrade.TextColor = Theme.MainTextColor;
            lblFreeAgency.TextColor = Theme.MainTextColor;
            lblAccount.TextColor = Theme.MainTextColor;
            lblInjuries.TextColor = Theme.MainTextColor;
            lblDev.TextColor = Theme.MainTextColor;

            settingGeneral.BackgroundColor = Theme.ItemColor;
            settingPerformance.BackgroundColor = Theme.ItemColor;
            settingsRoster.BackgroundColor = Theme.ItemColor;
            settingAccount.BackgroundColor = Theme.ItemColor;
            settingNotification.BackgroundColor = Theme.ItemColor;
            settingTrade.BackgroundColor = Theme.ItemColor;
            settingFreeAgency.BackgroundColor = Theme.ItemColor;
            settingInjuries.BackgroundColor = Theme.ItemColor;
            settingDeveloper.BackgroundColor = Theme.ItemColor;

            separatorGeneral.BackgroundColor = Theme.SeparatorColor;
            separatorPerformance.BackgroundColor = Theme.SeparatorColor;
            separatorRoster.BackgroundColor = Theme.SeparatorColor;
            separatorNotification.BackgroundColor = Theme.SeparatorColor;
            separatorTrade.BackgroundColor = Theme.SeparatorColor;
            separatorFreeAgency.BackgroundColor = Theme.SeparatorColor;
            separatorInjuries.BackgroundColor = Theme.SeparatorColor;
            separatorDeveloper.BackgroundColor = Theme.SeparatorColor;
            separatorAccount.BackgroundColor = Theme.SeparatorColor;

            imgGeneral.BackgroundColor = Theme.BinaryColor;
            imgPerformance.BackgroundColor = Theme.BinaryColor;
            imgRoster.BackgroundColor = Theme.BinaryColor;
            imgNotification.BackgroundColor = Theme.BinaryColor;
            imgTrade.BackgroundColor = Theme.BinaryColor;
            imgFreeAgency.BackgroundColor = Theme.BinaryColor;
            imgInjury.BackgroundColor = Theme.BinaryColor;
            imgAccount.BackgroundColor = Theme.BinaryColor;
            imgDeveloper.BackgroundColor = Theme.BinaryColor;

            imgGeneral.BorderColor = Theme.SeparatorColor;
            imgPerformance.BorderColor = Theme.SeparatorColor;
            imgNotification.BorderColor = Theme.SeparatorColor;
            imgRoster.BorderColor = Theme.SeparatorColor;
            imgTrade.BorderColor = Theme.SeparatorColor;
            imgFreeAgency.BorderColor = Theme.SeparatorColor;
            imgInjury.BorderColor = Theme.SeparatorColor;
            imgAccount.BorderColor = Theme.SeparatorColor;
            imgDeveloper.BorderColor = Theme.SeparatorColor;
        }

        /// <summary>
        /// The title is set on the page and also passed to the controller's title bar.
        /// </summary>
        public override void SetText()
        {
            Title = "Settings";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
            
        }
        
        /// <summary>
        /// Each section gets a touch gesture and a label OnClick that lead to the same
        /// GetSettingAction index. The touch gesture covers tapping the row; OnClick covers
        /// activation through the game-controller grid, whose rows hold the labels.
        /// </summary>
        public override void SetGestures()
        {
            // The indexes 0 to 8 must line up with the Setting values that GetSetting compares
            // against; anything unmatched opens the account page.
            settingGeneral.GestureRecognizers.Add(GetGesture(0));
            lblGeneral.OnClick = () => { GetSettingAction(0); };
            settingPerformance.GestureRecognizers.Add(GetGesture(1));
            lblPerformance.OnClick = () => { GetSettingAction(1); };
            settingsRoster.GestureRecognizers.Add(GetGesture(2));
            lblRoster.OnClick = () => { GetSettingAction(2); };
            settingNotification.GestureRecognizers.Add(GetGesture(3));
            lblNotification.OnClick = () => { GetSettingAction(3); };
            settingTrade.GestureRecognizers.Add(GetGesture(4));
            lblTrade.OnClick = () => { GetSettingAction(4); };
            settingFreeAgency.GestureRecognizers.Add(GetGesture(5));
            lblFreeAgency.OnClick = () => { GetSettingAction(5); };
            settingInjuries.GestureRecognizers.Add(GetGesture(6));
            lblInjuries.OnClick = () => { GetSettingAction(6); };
            settingDeveloper.GestureRecognizers.Add(GetGesture(7));
            lblDev.OnClick = () => { GetSettingAction(7); };
            settingAccount.GestureRecognizers.Add(GetGesture(8));
            lblAccount.OnClick = () => { GetSettingAction(8); };
            
            // Back restores the main list: it hides itself, shows the start button only for new
            // careers, and rebuilds the controller grid for the sections.
            btnBack.OnClick = () => {
                Controller.IsGestureEnabled(true, this);
                btnBack.IsVisible = false;
                btnNewCareer.IsVisible = !IsSetting;
                mainLayout.IsVisible = true;
                SetGameController();
            };
        }

        /// <summary>
        /// Returns a new tap recognizer whose handler captures index, so each section row opens its
        /// own category.
        /// </summary>
        TapGestureRecognizer GetGesture(int index)
        {
            TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += (sender, e) => { GetSettingAction(index); };

            return tapRecognizer;
        }

        /// <summary>
        /// Builds the chosen category's page and pushes it as a GenericView. The page is rebuilt
        /// from Config on every opening, so it always shows the current values.
        /// </summary>
        void GetSettingAction(int index)
        {
            // This local ScrollView shadows the page's sv field; only the pushed view uses it, and
            // the main list keeps the field.
            ScrollView sv = new ScrollView()
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            
            // Item1 is the layout of rows and Item2 the matching controller grid; both come from
            // the same builder call so they refer to the same SettingItem instances.
            var setting = GetSetting(index);
            sv.Content = setting.Item1;
            
            // The lock runs after GetSetting so it reaches the rows just created. Rows belonging
            // to categories not yet opened are null and skipped. Rows from categories opened
            // earlier keep their old instances, which get disabled again.
            if (Challenge != null)
            {
                salaryCapIncrease?.Disable();
                leagueScoring?.Disable();
                playoffsDifficulty?.Disable();
                tradeDifficulty?.Disable();
                forceTrade?.Disable();
                forceSign?.Disable();
                keepRetired?.Disable();
                prospectProgression?.Disable();
                rookieGeneration?.Disable();
                penaltyFrequency?.Disable();
                salaryCap?.Disable();
                staffCap?.Disable();
                salaryDemand?.Disable();
            }
            
            // The pushed view re-tints the toolbar with the team colour whenever it appears,
            // because showing the view can change the toolbar colour.
            GenericView view = new GenericView("Settings", sv, true)
            {
                OnAppearingAction = () => {
                    if (Team != null)
                    {
                        Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
                    }
                },
                OnDisapearingAction = () => {
                    // Only the main-menu config is saved to local storage here. The in-game config
                    // is the league's own, and the new-career config is consumed by NewCareer.
                    if (IsMainMenu)
                    {
                        SaveUtil.SaveConfig(Config, FileSystem.Current.LocalStorage.Path);
                    }
                },
                LeftThumbStick = (x, y) =>
                {
                    LayoutFactory.ScrollViewScroll(sv, setting.Item1, y);
                }
            };
            
            // The grid needs the scroll view so controller focus moves can scroll the focused row
            // into view.
            setting.Item2.ScrollView = sv;
            view.SetGameController(setting.Item2);
            
            Controller.Push(view, true);
        }

        (StackLayout, GameControllerArray) GetSetting(int index)
        {
            // Compares index with Setting values in a fixed order; the account page is the
            // fallback for any value that matches none of them.
            if (index == (int) Setting.General)
            {
                return GetGeneralSettings();
            }
            else if (index == (int) Setting.Performance)
            {
                return GetPerformanceSettings();
            }
            else if (index == (int) Setting.Roster)
            {
                return GetRosterSettings();
            }
            else if (index == (int) Setting.Notifications)
            {
                return GetNotificationSettings();
            }
            else if (index == (int) Setting.Trade)
            {
                return GetTradeSettings();
            }
            else if (index == (int) Setting.FreeAgents)
            {
                return GetFreeAgentSettings();
            }
            else if (index == (int) Setting.Injuries)
            {
                return GetInjurySettings();
            }
            else if (index == (int) Setting.Developer)
            {
                return GetDeveloperSettings();
            }
            return GetAccountSetting();
        }

        (StackLayout, GameControllerArray) GetGeneralSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            // Drop-down row; its callback receives an object array whose element 1 is the selected
            // text, and that text is matched against the same strings offered in the list.
            autosave = new SettingItem("Autosave", "Frequency of automatic saving", false, false, true, false);
            autosave.SetDropDown(new List<string> {"Disabled", "Every 4 Month", "Every 3 Month", "Every 2 Month", "Every Month"}, o =>
            {
                var obj = ((object[]) o)[1];
                string text = ((string) obj);

                // The text decides both fields: "Disabled" turns autosave off and leaves the
                // frequency as it was, and each "Every N Month" turns it on and sets N.
                if (text == "Disabled")
                {
                    Config.AutoSave = false;
                }
                else if (text == "Every Month")
                {
                    Config.AutoSave = true;
                    Config.AutoSaveFrequency = 1;
                }
                else if (text == "Every 4 Month")
                {
                    Config.AutoSave = true;
                    Config.AutoSaveFrequency = 4;
                }
                else if (text == "Every 3 Month")
                {
                    Config.AutoSave = true;
                    Config.AutoSaveFrequency = 3;
                }
                else if (text == "Every 2 Month")
                {
                    Config.AutoSave = true;
                    Config.AutoSaveFrequency = 2;
                }
            });

            // Shows the current value. The comparisons run from 4 down, so any frequency other
            // than 2, 3 or 4 is shown as "Every Month". For example, 6 displays as monthly but
            // stays 6 until the user picks an entry.
            if (!Config.AutoSave)
            {
                autosave.SetParameter("Disabled");
            }
            else
            {
                // A frequency of 0 means it was never chosen. It is written back as 4 so the saved
                // config and the display agree.
                if (Config.AutoSaveFrequency == 0)
                {
                    Config.AutoSaveFrequency = 4; //Set to 4 month by default if not set
                }
                
                if (Config.AutoSaveFrequency == 4)
                {
                    autosave.SetParameter("Every 4 Month");
                }
                else if (Config.AutoSaveFrequency == 3)
                {
                    autosave.SetParameter("Every 3 Month");
                }
                else if (Config.AutoSaveFrequency == 2)
                {
                    autosave.SetParameter("Every 2 Month");
                }
                else
                {
                    autosave.SetParameter("Every Month");
                }
            }
            
            layout.Children.Add(autosave);
            gca.AddRow(new List<IGameController>{autosave});

            // Only for a new career or the main menu; in-game the start date cannot change.
            if (!IsSetting || IsMainMenu)
            {
                // Expansion and fantasy careers always start in June (see Settings_Clicked), so
                // the choice is not offered to them.
                if (!Expansion && !Fantasy)
                {
                    startInJune = new SettingItem("Start date", "Select when to start your career", false, false, true, false);
                    startInJune.SetDropDown(new List<string> {"September 2020", "June 2020"}, o =>
                    {
                        var obj = ((object[]) o)[1];
                        string text = ((string) obj);

                        // StartInSeptember is true only for the exact "September 2020" text; any
                        // other selection means a June start.
                        Config.StartInSeptember = text == "September 2020";

                        // A September start uses year 2020 and a June start year 2019. Year and
                        // YEAR change at once so the rest of the page sees the new season.
                        if (Config.StartInSeptember)
                        {
                            League.Year = 2020;
                            League.YEAR = 2020;
                            
                            // Inside this branch IsSetting is true only together with IsMainMenu,
                            // so this runs only from the main menu. For a new career, BASE_YEAR
                            // and the team assets are left unchanged here.
                            if (IsSetting || IsMainMenu) //If setting or main menu, set directly
                            {
                                League.BASE_YEAR = 2020;
                                League.LoadTeamAssets();
                            }
                        }
                        else
                        {
                            League.Year = 2019;
                            League.YEAR = 2019;
                            
                            if (IsSetting || IsMainMenu) //If setting or main menu, set directly
                            {
                                League.BASE_YEAR = 2019;
                                League.LoadTeamAssets();
                            }
                        }
                    });

                    if (Config.StartInSeptember)
                    {
                        startInJune.SetParameter("September 2020");
                    }
                    else
                    {
                        startInJune.SetParameter("June 2020");
                    }
                    
                    layout.Children.Add(startInJune);
                    gca.AddRow(new List<IGameController>{startInJune});
                }
            }

            // Declared here so the theme callback below can recolour them; they stay null until
            // created further down, and the ?. calls skip them until then.
            SettingItem unlimitedSeason = null;
            SettingItem usageTime = null;
            
            // The theme switch reads the current theme, not Config, because the theme is stored in
            // the user config.
            SettingItem theme = new SettingItem("Dark Theme", "", true, false);
            theme.SetParameter(Controller.Theme.IsDarkTheme);
            // Switching theme replaces the theme object, repaints this page and the app, then
            // recolours every row and icon the callback can reach before saving the user config.
            // Rows created after this callback are reached through the captured locals and fields,
            // so they still get recoloured.
            theme.OnSwitchToggled = isToggled =>
            {
                if (isToggled)
                {
                    Controller.SetTheme(new DarkTheme(Controller.App.IsSmall));
                }
                else
                {
                    Controller.SetTheme(new LightTheme(Controller.App.IsSmall));
                }

                SetColors();
                Controller.App.UpdatePageColor();

                autosave.SetColors();
                startInJune?.SetColors();
                theme.SetColors();
                generatedNames?.SetColors();
                imperialSystem?.SetColors();
                minorLeague?.SetColors();
                pointSystem?.SetColors();
                managerName?.SetColors();
                unlimitedSeason?.SetColors();
                simulationSpeed?.SetColors();
                staffCap?.SetColors();
                staticSalaryCap?.SetColors();
                leagueScoring?.SetColors();
                playoffsDifficulty?.SetColors();
                sounds?.SetColors();
                salaryCapIncrease?.SetColors();
                usageTime?.SetColors();
                salaryCap?.SetColors();
                rookieGeneration?.SetColors();
                prospectProgression?.SetColors();
                managerName?.SetColors();
                penaltyFrequency?.SetColors();
                
                imgGeneral.SetColors();
                imgPerformance.SetColors();
                imgRoster.SetColors();
                imgNotification.SetColors();
                imgTrade.SetColors();
                imgFreeAgency.SetColors();
                imgInjury.SetColors();
                imgAccount?.SetColors();
                imgDeveloper.SetColors();

                // Saves the user config, not Config, so the theme choice persists whatever mode
                // the page is in.
                SaveUtil.SaveAppConfig(Controller.UserConfig.Stringify(), PCLStorage.FileSystem.Current.LocalStorage.Path);
            };
            
            layout.Children.Add(theme);
            gca.AddRow(new List<IGameController>{theme});
            
            imperialSystem = new SettingItem("Imperial System", "Use the imperial system for height and weight", true, false);
            imperialSystem.SetParameter(Config.ImperialSystem);
            imperialSystem.OnSwitchToggled = isToggled => {
                Config.ImperialSystem = isToggled;
            };
            
            layout.Children.Add(imperialSystem);
            gca.AddRow(new List<IGameController>{imperialSystem});

            if (!IsSetting || IsMainMenu)
            {
                generatedNames = new SettingItem("Generated Names", "Use random names", true, false);
                generatedNames.SetParameter(Config.GeneratedNames);
                generatedNames.OnSwitchToggled = isToggled => {
                    Config.GeneratedNames = isToggled;
                };
                
                layout.Children.Add(generatedNames);
                gca.AddRow(new List<IGameController>{generatedNames});

                minorLeague = new SettingItem("Minor League", "Add a second league", true, false);
                minorLeague.SetParameter(Config.MinorLeague);
                minorLeague.OnSwitchToggled = isToggled => {
                    Config.MinorLeague = isToggled;
                };
                
                layout.Children.Add(minorLeague);
                gca.AddRow(new List<IGameController>{minorLeague});
                
                // The drop-down maps text to the PointSystem enum: "2-1-0" to TwoOne and "3-2-1-0"
                // to ThreeTwoOne; any other stored value leaves the drop-down with no selection.
                pointSystem = new SettingItem("Point System", "Choose the points system used", false, false, true, false);
                pointSystem.SetDropDown(new List<string> {"2-1-0", "3-2-1-0"}, o =>
                {
                    var obj = ((object[]) o)[1];
                    string text = ((string) obj);

                    if (text == "2-1-0")
                    {
                        Config.PointSystem = (int) PointSystem.TwoOne;
                    }
                    else if (text == "3-2-1-0")
                    {
                        Config.PointSystem = (int) PointSystem.ThreeTwoOne;
                    }
                });
                // The controller row is added before the initial value is set and before the row
                // joins the layout; only the final order of layout children decides where it
                // appears.
                gca.AddRow(new List<IGameController>{pointSystem});

                if (Config.PointSystem == (int) PointSystem.TwoOne)
                {
                    pointSystem.SetParameter("2-1-0");
                }
                else if (Config.PointSystem == (int) PointSystem.ThreeTwoOne)
                {
                    pointSystem.SetParameter("3-2-1-0");
                }
                layout.Children.Add(pointSystem);
                
                // Rows marked with SetPro here and below are the Pro-gated ones; what SetPro does
                // is defined in SettingItem.
                salaryCap = new SettingItem("Salary Cap", "Play with a maximum salary cap", true, false);
                salaryCap.SetParameter(Config.SalaryCap);
                salaryCap.SetPro();
                salaryCap.OnSwitchToggled = isToggled => {
                    Config.SalaryCap = isToggled;
                };
                
                layout.Children.Add(salaryCap);
                gca.AddRow(new List<IGameController>{salaryCap});
            }

            // Created here but added to the layout and the controller grid near the end, so it
            // appears after the sliders.
            sounds = new SettingItem("Sounds", "Only when a controller is connected", true, false);
            sounds.SetParameter(Config.Sounds);
            sounds.OnSwitchToggled = isToggled => {
                Config.Sounds = isToggled;
            };

            // The switch shows the inverse of StaffCapDisabled, so "on" means the cap is enforced.
            staffCap = new SettingItem("Staff Salary Cap", "Enable or disable the staff salary cap", true, false);
            staffCap.SetParameter(!Config.StaffCapDisabled);
            staffCap.OnSwitchToggled = isToggled => {
                Config.StaffCapDisabled = !isToggled;
                // Each toggle also sets League.MAX_STAFF_CAP to 7500000 while the cap is on or
                // 80000000 while it is off, so the league-wide limit follows the switch at once.
                League.MAX_STAFF_CAP = !isToggled ? 80000000 : 7500000;
            };
            staffCap.SetPro();
            
            layout.Children.Add(staffCap);
            // Added to the layout before the Pro-only row and the sliders, but its controller row
            // is added after staffCap further down.
            staticSalaryCap = new SettingItem("Static Salary Cap", "When on, salaries decrease each year and the salary cap remains unchanged", true, false);
            staticSalaryCap.SetParameter(Config.StaticSalaryCap);
            staticSalaryCap.SetPro();
            staticSalaryCap.OnSwitchToggled = isToggled => {
                Config.StaticSalaryCap = isToggled;
            };
            
            layout.Children.Add(staticSalaryCap);

            // Shown only in the free version; it starts switched off and is never read back from
            // Config.
            if (!Controller.App.Pro)
            {
                unlimitedSeason = new SettingItem("Unlimited Season", "HLM PRO lets you play an unlimited number of seasons", true, false);
                unlimitedSeason.SetParameter(false);
                unlimitedSeason.OnSwitchToggled = isToggled => {
                    Config.GeneratedNames = isToggled;
                };
                unlimitedSeason.SetPro();

                layout.Children.Add(unlimitedSeason);
            }
            
            // The slider position is 5 minus DayTime/100, and moving it sets DayTime = (5 - index)
            // * 100. For example DayTime 300 shows position 2, and index 5 gives DayTime 0 while
            // index 0 gives 500.
            simulationSpeed = new SettingItem("Simulation Speed", "", false, true);
            simulationSpeed.SetSlider("Slow", "Fast", 5, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            simulationSpeed.SetPro();
            simulationSpeed.SetParameter((float) 5 - Config.DayTime / 100);
            
            // Free users get fixed values for speed, scoring and salary increase. This block must
            // run before the Scoring and Salary Cap Increase sliders read Config, so they show the
            // forced values 2 and 1.
            if (!Controller.App.Pro)
            {
                simulationSpeed.SetParameter(2);
                Config.DayTime = 300;
                Config.Scoring = 2;
                Config.SalaryIncrease = 1f;
            }
            
            simulationSpeed.OnSliderMoved = index => {
                Config.DayTime = (5 - index) * 100;
            };

            gca.AddRow(new List<IGameController>{staffCap});
            gca.AddRow(new List<IGameController>{staticSalaryCap});
            gca.AddRow(new List<IGameController>{simulationSpeed});
            
            // Scoring is stored as the raw slider index with no conversion.
            leagueScoring = new SettingItem("Scoring", "", false, true);
            leagueScoring.SetSlider("Low", "High", 4, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            leagueScoring.SetPro();
            leagueScoring.SetParameter(Config.Scoring);
            leagueScoring.OnSliderMoved = index => {
                Config.Scoring = index;
            };
            gca.AddRow(new List<IGameController>{leagueScoring});
            
            // Penalty frequency is stored as the raw slider index.
            penaltyFrequency = new SettingItem("Penalty Frequency", "", false, true);
            penaltyFrequency.SetSlider("Low", "High", 2, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            penaltyFrequency.SetPro();
            penaltyFrequency.SetParameter(Config.PenaltyFrequency);
            penaltyFrequency.OnSliderMoved = index => {
                Config.PenaltyFrequency = index;
            };
            gca.AddRow(new List<IGameController>{penaltyFrequency});
            
            // Maps slider index i to PlayoffsDifficulty = 4 - (i/2 + 1), and back as 4 - 2*(d -
            // 1). For example index 4 gives 1.0 and index 0 gives 3.0, and a stored 1.0 shows
            // position 4.
            playoffsDifficulty = new SettingItem("Playoffs Parity", "Low parity gives more chance to high overall teams", false, true);
            playoffsDifficulty.SetSlider("Low", "Normal", 4, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            playoffsDifficulty.SetPro();
            playoffsDifficulty.SetParameter((4 - 2*(Config.PlayoffsDifficulty - 1f)));
            playoffsDifficulty.OnSliderMoved = index => {
                Config.PlayoffsDifficulty = 4 - (((float) index / 2 )+ 1f);
            };
            gca.AddRow(new List<IGameController>{playoffsDifficulty});
            
            // Maps index i to SalaryIncrease = 0.3*i + 0.7, and back as (s - 0.7)/0.3. Indexes 0,
            // 1 and 2 give 0.7, 1.0 and 1.3; the challenge and free-version value 1.0 shows
            // position 1.
            salaryCapIncrease = new SettingItem("Salary Cap Increase", "Control the league salary cap increase", false, true);
            salaryCapIncrease.SetSlider("Low", "High", 2, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            salaryCapIncrease.SetPro();
            salaryCapIncrease.SetParameter((Config.SalaryIncrease - 0.7f) / 0.3f);
            salaryCapIncrease.OnSliderMoved = index => {
                Config.SalaryIncrease = 0.3f * index + 0.7f;
            };
            gca.AddRow(new List<IGameController>{salaryCapIncrease});
            
            // Maps index i to RookieGenerationFactor = 6*i - 15, and back as (f + 15)/6. Index 0
            // gives -15, index 3 gives 3 (the challenge preset) and index 5 gives 15.
            rookieGeneration = new SettingItem("Draft Class Quality", "", false, true);
            rookieGeneration.SetSlider("Low", "High", 5, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            rookieGeneration.SetPro();
            rookieGeneration.SetParameter((Config.RookieGenerationFactor + 15) / 6);
            rookieGeneration.OnSliderMoved = index => {
                Config.RookieGenerationFactor = index * 6 - 15;
            };
            gca.AddRow(new List<IGameController>{rookieGeneration});
            
            // Maps index i to ProspectProgression = 5*(i - 2), and back as 2 + p/5. Index 2 gives
            // 0 (the challenge preset), index 0 gives -10 and index 4 gives 10.
            prospectProgression = new SettingItem("Prospect Development", "Control the likelihood of prospects reaching their potential", false, true);
            prospectProgression.SetSlider("Low", "High", 4, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            prospectProgression.SetPro();
            prospectProgression.SetParameter(2 + (Config.ProspectProgression / 5));
            prospectProgression.OnSliderMoved = index => {
                Config.ProspectProgression = 5 * (index - 2);
            };
            gca.AddRow(new List<IGameController>{prospectProgression});
            
            gca.AddRow(new List<IGameController>{sounds});

            // The active time from the app is in milliseconds. Hours are rebuilt from Days*24 +
            // Hours so totals over a day are not cut to 0–23; for example 1 day 3 h 5 min shows
            // "27h:05m".
            var aTimeSpan = TimeSpan.FromMilliseconds(Controller.App.GetActiveTime());
            int totalHours = (aTimeSpan.Days * 24) + aTimeSpan.Hours;
            string factoredTime = String.Format("{0:D2}h:{1:D2}m", totalHours, aTimeSpan.Minutes);

            // A read-only row with no controller entry; the formatted time is its description.
            usageTime = new SettingItem("Time Played", factoredTime, false, false);
            
            // Text row whose edits are copied into Config.ManagerName as they are made.
            managerName = new SettingItem("Manager Name", "", false, false, false, true);
            managerName.SetText(Config.ManagerName);
            managerName.OnTextChanged = text =>
            {
                Config.ManagerName = text;
            };
            gca.AddRow(new List<IGameController>{managerName});

            // These rows are added to the layout last, so on screen they follow the start date,
            // theme and creation-only switches.
            layout.Children.Add(simulationSpeed);
            layout.Children.Add(leagueScoring);
            layout.Children.Add(penaltyFrequency);
            layout.Children.Add(playoffsDifficulty);
            layout.Children.Add(salaryCapIncrease);
            layout.Children.Add(rookieGeneration);
            layout.Children.Add(prospectProgression);
            layout.Children.Add(sounds);
            layout.Children.Add(managerName);
            layout.Children.Add(usageTime);

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetNotificationSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            reminderNotification = new SettingItem("Reminder Notification", "Enable or disable reminder notifications", true, false);
            reminderNotification.SetParameter(Config.Notification);
            reminderNotification.OnSwitchToggled = isToggled => {
                Config.Notification = isToggled;
            };

            contractNotification = new SettingItem("Contract Notification", "Enable or disable contract notifications", true, false);
            contractNotification.SetParameter(Config.ContractNotification);
            contractNotification.OnSwitchToggled = isToggled => {
                Config.ContractNotification = isToggled;
            };

            injuryNotification = new SettingItem("Injury Notification", "Enable or disable injury notifications", true, false);
            injuryNotification.SetParameter(Config.InjuryNotification);
            injuryNotification.OnSwitchToggled = isToggled => {
                Config.InjuryNotification = isToggled;
            };
            
            // Named recoveryNotification, but it controls Config.MinorInjuryNotification.
            recoveryNotification = new SettingItem("Minor Injury Notification", "Enable or disable minor league injury notifications", true, false);
            recoveryNotification.SetParameter(Config.MinorInjuryNotification);
            recoveryNotification.OnSwitchToggled = isToggled => {
                Config.MinorInjuryNotification = isToggled;
            };

            championNotification = new SettingItem("Champion Notification", "Get notified when a team wins the championship", true, false);
            championNotification.SetParameter(Config.ChampionNotification);
            championNotification.OnSwitchToggled = isToggled => {
                Config.ChampionNotification = isToggled;
            };

            layout.Children.Add(reminderNotification);
            layout.Children.Add(contractNotification);
            layout.Children.Add(injuryNotification);
            layout.Children.Add(recoveryNotification);
            layout.Children.Add(championNotification);
            
            gca.AddRow(new List<IGameController>{reminderNotification});
            gca.AddRow(new List<IGameController>{contractNotification});
            gca.AddRow(new List<IGameController>{injuryNotification});
            gca.AddRow(new List<IGameController>{recoveryNotification});
            gca.AddRow(new List<IGameController>{championNotification});

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetPerformanceSettings()
        {
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };
            
            GameControllerArray gca = new GameControllerArray();

            // Historical stats are chosen only when a league is created or from the main menu.
            if (!IsSetting || IsMainMenu)
            {
                enableStats = new SettingItem("Use Historical Stats", "Enable or disable historical stats", true, false);
                enableStats.SetParameter(Config.EnableStats);
                enableStats.OnSwitchToggled = isToggled => {
                    Config.EnableStats = isToggled;
                };
                
                layout.Children.Add(enableStats);
                gca.AddRow(new List<IGameController>{enableStats});
            }
            
            detailedList = new SettingItem("Detailed List", "Control the amount of detail in lists", true, false);
            detailedList.SetParameter(Config.DetailedList);
            detailedList.OnSwitchToggled = isToggled => {
                Config.DetailedList = isToggled;
            };
            
            layout.Children.Add(detailedList);
            gca.AddRow(new List<IGameController>{detailedList});
            
            keepRetired = new SettingItem("Retired Players", "Decide how long you want to keep retired players data", false, false, true, false);
            // Each label maps to a number of years. "Infinite" is stored as -1, "Don't keep" as 0,
            // and any unmatched text also falls to 0.
            keepRetired.SetDropDown(new List<string>(){"Infinite", "40 years", "20 years", "10 years", "5 years", "Don't keep"}, o => {
                var obj = ((object[]) o)[1];
                string text = ((string) obj);

                if (text == "Infinite")
                {
                    Config.KeepRetired = -1;
                }
                else if (text == "40 years")
                {
                    Config.KeepRetired = 40;
                }
                else if (text == "20 years")
                {
                    Config.KeepRetired = 20;
                }
                else if (text == "10 years")
                {
                    Config.KeepRetired = 10;
                }
                else if (text == "5 years")
                {
                    Config.KeepRetired = 5;
                }
                else
                {
                    Config.KeepRetired = 0;
                }
            });

            // Reverse mapping for display; any stored value outside -1, 40, 20, 10 and 5 shows as
            // "Don't keep".
            if (Config.KeepRetired == -1)
            {
                keepRetired.SetParameter("Infinite");
            }
            else if (Config.KeepRetired == 40)
            {
                keepRetired.SetParameter("40 years");
            }
            else if (Config.KeepRetired == 20)
            {
                keepRetired.SetParameter("20 years");
            }
            else if (Config.KeepRetired == 10)
            {
                keepRetired.SetParameter("10 years");
            }
            else if (Config.KeepRetired == 5)
            {
                keepRetired.SetParameter("5 years");
            }
            else
            {
                keepRetired.SetParameter("Don't keep");
            }
            
            layout.Children.Add(keepRetired);
            gca.AddRow(new List<IGameController>{keepRetired});

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetRosterSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            if (!IsSetting || IsMainMenu)
            {
                defaultRoster = new SettingItem("Edited Players", "Use edited players", true, false);
                defaultRoster.SetParameter(Config.EditedPlayers);
                defaultRoster.SetPro();
                defaultRoster.OnSwitchToggled = isToggled => {
                    Config.EditedPlayers = isToggled;
                };
                createdPlayer = new SettingItem("Created Players", "Use created players", true, false);
                createdPlayer.SetParameter(Config.CustomPlayer);
                createdPlayer.SetPro();
                createdPlayer.OnSwitchToggled = isToggled => {
                    Config.CustomPlayer = isToggled;
                };
                
                layout.Children.Add(defaultRoster);
                layout.Children.Add(createdPlayer);
                gca.AddRow(new List<IGameController>{defaultRoster});
                gca.AddRow(new List<IGameController>{createdPlayer});
            }

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetTradeSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            tradeAlert = new SettingItem("Trade Alert", "Enable or disable trade notifications", true, false);
            tradeAlert.SetParameter(Config.TradeAlert);
            tradeAlert.OnSwitchToggled = isToggled => {
                Config.TradeAlert = isToggled;
            };
            gca.AddRow(new List<IGameController>{tradeAlert});
            
            autoTrade = new SettingItem("Auto Trade", "Let your assistant gm trade for you", true, false);
            autoTrade.SetParameter(Config.AutoTrade);
            autoTrade.SetPro();
            autoTrade.OnSwitchToggled = isToggled => {
                Config.AutoTrade = isToggled;
            };
            gca.AddRow(new List<IGameController>{autoTrade});

            forceTrade = new SettingItem("Force Trade", "Force the AI to accept any trade", true, false);
            forceTrade.SetParameter(Config.ForceTrade);
            forceTrade.SetPro();
            forceTrade.OnSwitchToggled = isToggled => {
                Config.ForceTrade = isToggled;
            };
            gca.AddRow(new List<IGameController>{forceTrade});

            autoAiTrade = new SettingItem("Auto AI Trade", "Activate trade between teams managed by the IA", true, false);
            // The config stores the disabled state, so the switch shows and writes the inverse.
            autoAiTrade.SetParameter(!Config.AutoAITradeDisabled);
            autoAiTrade.SetPro();
            autoAiTrade.OnSwitchToggled = isToggled => {
                Config.AutoAITradeDisabled = !isToggled;
            };
            gca.AddRow(new List<IGameController>{autoAiTrade});

            hideValue = new SettingItem("Hide Value", "Hide players trade value", true, false);
            hideValue.SetParameter(Config.HideTradeValue);
            hideValue.SetPro();
            hideValue.OnSwitchToggled = isToggled => {
                Config.HideTradeValue = isToggled;
            };
            
            updateLineupOnTrade = new SettingItem("Update Lineup", "Update your lineup after a trade", true, false);
            updateLineupOnTrade.SetParameter(Config.UpdateLineupOnTrade);
            updateLineupOnTrade.OnSwitchToggled = isToggled => {
                Config.UpdateLineupOnTrade = isToggled;
            };
            // The controller rows for updateLineupOnTrade and hideValue are added in the same
            // order as the layout children below.
            gca.AddRow(new List<IGameController>{updateLineupOnTrade});
            gca.AddRow(new List<IGameController>{hideValue});
            
            confirmTrade = new SettingItem("Confirm Trade", "Trade confirmation before completing the transaction", true, false);
            confirmTrade.SetParameter(Config.ConfirmTrade);
            confirmTrade.OnSwitchToggled = isToggled => {
                Config.ConfirmTrade = isToggled;
            };
            gca.AddRow(new List<IGameController>{confirmTrade});
            
            // Difficulty is a multiplier with three values: 1.35 for Easy, 1.1 for Normal and 0.85
            // for Hard. A lower value means harder.
            tradeDifficulty = new SettingItem("Trade Difficulty", "", false, true);
            tradeDifficulty.SetSlider("Easy", "Hard", 2, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            tradeDifficulty.SetPro();
            
            // Reverse mapping compares against the exact literals written by the slider callback.
            // 1.1 shows position 1, 0.85 position 2, and anything else, including 1.35, shows
            // position 0.
            float tradeDiff = 0;
            
            if (Config.TradeDifficulty == 1.1f)
            {
                tradeDiff = 1;
            }
            else if (Config.TradeDifficulty == 0.85f)
            {
                tradeDiff = 2;
            }
            
            tradeDifficulty.SetParameter(tradeDiff);
            tradeDifficulty.OnSliderMoved = index => {
                // The slider index is compared with the TradeDifficultySlider enum; an index
                // matching none of the three leaves the value unchanged.
                if (index == (int) TradeDifficultySlider.Easy)
                {
                    Config.TradeDifficulty = 1.35f;
                }
                else if (index == (int) TradeDifficultySlider.Normal)
                {
                    Config.TradeDifficulty = 1.1f;
                }
                else if (index == (int) TradeDifficultySlider.Hard)
                {
                    Config.TradeDifficulty = 0.85f;
                }
            };
            gca.AddRow(new List<IGameController>{tradeDifficulty});
            
            layout.Children.Add(tradeAlert);
            layout.Children.Add(autoTrade);
            layout.Children.Add(forceTrade);
            layout.Children.Add(autoAiTrade);
            layout.Children.Add(updateLineupOnTrade);
            layout.Children.Add(hideValue);
            layout.Children.Add(confirmTrade);
            layout.Children.Add(tradeDifficulty);

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetFreeAgentSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };
            
            autoSignUser = new SettingItem("Autosign Players", "Let your assistant gm sign your players", true, false);
            autoSignUser.SetParameter(Config.AutoSignOwnFreeAgent);
            autoSignUser.OnSwitchToggled = isToggled => {
                Config.AutoSignOwnFreeAgent = isToggled;
            };
            gca.AddRow(new List<IGameController>{autoSignUser});

            autoSignFreeAgent = new SettingItem("Autosign Free Agents", "Let your assistant gm sign free agents", true, false);
            autoSignFreeAgent.SetParameter(Config.AutoSignFreeAgent);
            autoSignFreeAgent.OnSwitchToggled = isToggled => {
                Config.AutoSignFreeAgent = isToggled;
            };
            gca.AddRow(new List<IGameController>{autoSignFreeAgent});
            
            autoSignCoaches = new SettingItem("Autosign Coaches", "Let your assistant gm sign your coaches", true, false);
            autoSignCoaches.SetParameter(Config.AutoSignCoaches);
            autoSignCoaches.OnSwitchToggled = isToggled => {
                Config.AutoSignCoaches = isToggled;
            };
            gca.AddRow(new List<IGameController>{autoSignCoaches});
            
            autoSignScout = new SettingItem("Autosign Scouts", "Let your assistant gm sign your scouts", true, false);
            autoSignScout.SetParameter(Config.AutoSignScout);
            autoSignScout.OnSwitchToggled = isToggled => {
                Config.AutoSignScout = isToggled;
            };
            gca.AddRow(new List<IGameController>{autoSignScout});

            forceSign = new SettingItem("Force Sign", "Force players to accept your contract offer", true, false);
            forceSign.SetParameter(Config.ForceSign);
            forceSign.SetPro();
            forceSign.OnSwitchToggled = isToggled => {
                Config.ForceSign = isToggled;
            };
            gca.AddRow(new List<IGameController>{forceSign});
            
            updateLineupOnSigning = new SettingItem("Update Lineup", "Updates your lineup after a signing", true, false);
            updateLineupOnSigning.SetParameter(Config.UpdateLineupOnSigning);
            updateLineupOnSigning.OnSwitchToggled = isToggled => {
                Config.UpdateLineupOnSigning = isToggled;
            };
            gca.AddRow(new List<IGameController>{updateLineupOnSigning});
            
            overseaPlayer = new SettingItem("Oversea Player", "Generated players coming from Europe", true, false);
            overseaPlayer.SetParameter(Config.OverseasPlayer);
            overseaPlayer.OnSwitchToggled = isToggled => {
                Config.OverseasPlayer = isToggled;
            };
            gca.AddRow(new List<IGameController>{overseaPlayer});
            
            // Salary demand is stored as the raw slider index; the challenge preset 1 is the
            // middle position.
            salaryDemand = new SettingItem("Salary Demand", "Control the salaries of the players", false, true);
            salaryDemand.SetSlider("Low", "High", 2, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            salaryDemand.SetPro();
            salaryDemand.SetParameter(Config.SalaryDemand);
            salaryDemand.OnSliderMoved = index => {
                Config.SalaryDemand = index;
            };
            gca.AddRow(new List<IGameController>{salaryDemand});
            
            layout.Children.Add(autoSignUser);
            layout.Children.Add(autoSignFreeAgent);
            layout.Children.Add(autoSignCoaches);
            layout.Children.Add(autoSignScout);
            layout.Children.Add(forceSign);
            layout.Children.Add(updateLineupOnSigning);
            layout.Children.Add(overseaPlayer);
            layout.Children.Add(salaryDemand);

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetInjurySettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };
            
            enableInjuries = new SettingItem("Enable Injuries", "Enable or disable players injuries", true, false);
            enableInjuries.SetParameter(Config.Injury);
            enableInjuries.SetPro();
            enableInjuries.OnSwitchToggled = isToggled => {
                Config.Injury = isToggled;
            };
            gca.AddRow(new List<IGameController>{enableInjuries});

            callUpOnInjury = new SettingItem("Injury Roster Movement", "Call up a player in case of injury", true, false);
            callUpOnInjury.SetParameter(Config.CallUpOnInjury);
            callUpOnInjury.OnSwitchToggled = isToggled => {
                Config.CallUpOnInjury = isToggled;
            };
            gca.AddRow(new List<IGameController>{callUpOnInjury});

            injuryFrequency = new SettingItem("Injury Frequency", "", false, true);
            injuryFrequency.SetSlider("Low", "High", 4, Controller.PrimaryColorFromBackground(Team, Theme.ContentColor));
            injuryFrequency.SetPro();
            // Stored frequencies start at 1 and slider positions at 0, hence the minus one; the
            // challenge preset 2 shows position 1.
            injuryFrequency.SetParameter(Config.InjuryFrequency - 1);
            injuryFrequency.OnSliderMoved = index => {
                // Index 0 to 4 maps to frequency 1 to 5. Any other index leaves the frequency
                // unchanged.
                if (index == 0)
                {
                    Config.InjuryFrequency = 1;
                }
                else if (index == 1)
                {
                    Config.InjuryFrequency = 2;
                }
                else if (index == 2)
                {
                    Config.InjuryFrequency = 3;
                }
                else if (index == 3)
                {
                    Config.InjuryFrequency = 4;
                }
                else if (index == 4)
                {
                    Config.InjuryFrequency = 5;
                }
            };
            gca.AddRow(new List<IGameController>{injuryFrequency});
            
            layout.Children.Add(enableInjuries);
            layout.Children.Add(callUpOnInjury);
            layout.Children.Add(injuryFrequency);

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetDeveloperSettings()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };

            SettingItem crash = new SettingItem("Crash", "Force crash", true, false);
            // Toggling reads index 1 of a one-element array, which throws IndexOutOfRangeException
            // on the UI thread.
            crash.OnSwitchToggled = isToggled => {
                int[] crashArray = new int[1];

                int crashBang = crashArray[1];
            };
            
            layout.Children.Add(crash);
            
            // The description includes the app's last ads error code and description, as they were
            // when the page was built.
            SettingItem ads = new SettingItem("Ads", "Force ads (" + Controller.App.AdsErrorCode.ToString() + ") - (" + Controller.App.AdsErrorDescription + ")", true, false);
            ads.OnSwitchToggled = isToggled => {
                Controller.App.Ads = isToggled;
            };
            ads.SetParameter(Controller.App.Ads);
            
            layout.Children.Add(ads);
            
            SettingItem intersitial = new SettingItem("Intersitial Ads", "Show an interstitial ad", true, false);
            // Temporarily forces Ads on so the interstitial call goes ahead, then restores the
            // previous value. The switch state itself is never read.
            intersitial.OnSwitchToggled = isToggled => {
                bool storeValue = Controller.App.Ads;
                Controller.App.Ads = true;
                Controller.Intersitial();
                Controller.App.Ads = storeValue;
            };
            
            layout.Children.Add(intersitial);

            SettingItem inAppEvent = new SettingItem("Event", "Send events", true, false);
            // Each toggle, on or off, sends a fixed test event through the platform IHLM service
            // resolved by DependencyService.
            inAppEvent.OnSwitchToggled = isToggled => {
                Xamarin.Forms.DependencyService.Get<IHLM>().LogEvent("debugTestEvent");
            };
            inAppEvent.SetParameter(false);
            
            layout.Children.Add(inAppEvent);
            
            SettingItem inAppNonFatal = new SettingItem("Non Fatal", "send non fatal", true, false);
            // Each toggle logs a fixed non-fatal exception through the same platform service.
            inAppNonFatal.OnSwitchToggled = isToggled => {
                Xamarin.Forms.DependencyService.Get<IHLM>().LogException("nonFatalException");
            };
            inAppNonFatal.SetParameter(false);
            
            layout.Children.Add(inAppNonFatal);

            // GC.GetTotalMemory(false) returns managed heap bytes without forcing a collection.
            // Dividing by 1,000,000 and formatting with two decimals turns 52,340,000 bytes into
            // "52.34Mb". The value is taken once, when the page is built.
            SettingItem ram = new SettingItem("Ram usage", (GC.GetTotalMemory(false) / 1000000f).ToString("####0.00") + "Mb", false, false);
            
            layout.Children.Add(ram);

            return (layout, gca);
        }

        (StackLayout, GameControllerArray) GetAccountSetting()
        {
            GameControllerArray gca = new GameControllerArray();
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Theme.ItemColor,
                Spacing = 0
            };
            
            var email = new SettingItem("Email", Controller.UserConfig.Email);
            layout.Children.Add(email);
            
            var username = new SettingItem("Username", Controller.UserConfig.Username);
            layout.Children.Add(username);
            
            var logginStatus = new SettingItem("Login Status", Controller.UserConfig.LoggedIn ? "Logged in" : "Not logged in");
            layout.Children.Add(logginStatus);
            
            var clearRoster = new SettingItem("Clear Roster Cache", "Update the community roster list", true, false);
            // Any toggle deletes communityrosters.hlr from local storage if it exists. The success
            // notification is shown whether or not a file was found.
            clearRoster.OnSwitchToggled = isToggled => {
                
                if (File.Exists(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr"))
                {
                    File.Delete(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr");
                }
                Controller.Notification("Cleared", NotificationType.Success);
            };
            
            layout.Children.Add(clearRoster);
            
            StackLayout accountLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            
            // Despite its name, this button only logs out. It exists only while the user is logged
            // in, and is hidden again after a logout.
            CustomButton btnLogin = new CustomButton()
            {
                Text = "LOGOUT",
                BackgroundColor = Theme.HLMRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                IsVisible = Controller.UserConfig.LoggedIn
            };
            btnLogin.OnClick += () => {
                
                // Logout requires a connection; offline, an error notification is shown and the
                // login state is left unchanged.
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Controller.UserConfig.LoggedIn)
                    {
                        Controller.UserConfig.Logout();
                        
                        // The rows on this page are updated in place, so the page reflects the
                        // logout without being rebuilt.
                        email.SetDescription("");
                        username.SetDescription("");
                        logginStatus.SetDescription("Not logged in");
                        btnLogin.IsVisible = false;
                    }
                }
                else
                {
                    Controller.Notification("No internet connection", NotificationType.Error);
                }
            };

            accountLayout.Children.Add(btnLogin);
            layout.Children.Add(accountLayout);

            return (layout, gca);
        }
        
        public override void SetToolbar()
        {
        }
        
        private void SetDevMode()
        {
        }
        
        /// <summary>
        /// Leaving the page re-enables the navigation gesture so the screen underneath gets it
        /// back.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Controller.IsGestureEnabled(true, this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // The toolbar is re-tinted with the team colour on every appearance, including when
            // returning from a pushed category view.
            if (Team != null)
            {
                Controller.SetToolbarColor(Controller.GetPrimaryColor(Team));
            }
        }
    }
}
