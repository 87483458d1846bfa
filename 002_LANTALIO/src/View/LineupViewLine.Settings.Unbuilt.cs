// Out of the build (LANTALIO.csproj removes this file): moved here from LineupViewLine.Layout.cs.
// A second constructor, OnTeamChanged(int), Reload, InitSettings and UpdateView written against an API
// that exists nowhere in this program (SettingManager, APIManager, TabController, ViewsHelper, InitUI,
// LineupSetting, LineupLine, ViewChangedHandler, LineupCard.SetLine/UpdateView, ...).
// The page's real logic is in LineupViewLine.cs, LineupViewLine.xaml.cs and LineupViewLine.SpecialUnits.cs;
// its code-built UI stays in LineupViewLine.Layout.cs.
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Style;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace LANTALIO.View
{
    public partial class LineupViewLine : HLMPage, IOnTeamChanged
    {
        /// <summary>
        /// Any exception in the steps below is only written to the console, so the page object is
        /// still created even when part of its setup failed.
        /// </summary>
        public LineupViewLine()
        {
            try
            {
                // InitializeComponent has to run first because it assigns the XAML-named elements
                // that InitUI receives, such as teamLogo_Line.
                InitializeComponent();

                InitUI(teamLogo_Line, lblTeamInformation_Line, settingBackground_Line, progressOffense_Line, progressDefense_Line, progressGoalie_Line, teamBackgroundColor_Line);

                // InitSettings runs before Reload, so the cards already have their display
                // settings when Reload registers the page. If InitSettings throws, Reload never
                // runs.
                InitSettings();
                Reload();
            }
            catch (Exception ex)
            {
                Console.WriteLine("E: " + ex.Message);
            }
        }

        /// <summary>
        /// Registers the page with TabController and with a new ViewChangedHandler, then calls
        /// ViewsHelper.ReloadTeam. The handler is held only in a local variable, and any failure is
        /// only logged.
        /// </summary>
        private void Reload()
        {
            try
            {
                var viewController = new ViewChangedHandler();
                TabController.Register(this);
                viewController.RegisterView(this);
                ViewsHelper.ReloadTeam(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error on page viewline " + ex.Message);
            }
        }

        public async void OnTeamChanged(int tabId)
        {
            try
            {
                // The cache key joins "viewLine", the signed-in username and the tab id, so user
                // "abc" on tab 2 reads "viewLineabc2".
                var presentLine = SettingManager.GetCachedObject("viewLine" + SettingManager.Instance.Settings.Username + tabId);
                // This flag is set on every call, before either path is chosen.
                CustomLoading.isRuleClickable = true;
                if (presentLine != null)
                {
                    // The as cast gives null for any other stored type, and a list with fewer than
                    // 38 entries fails when indexed. In both cases the exception is caught and
                    // logged, possibly after some cards have already been set.
                    var lines = presentLine as ObservableCollection<LineupLine>;

                    LW1_L.SetLine(lines[0], this);
                    C1_L.SetLine(lines[1], this);
                    RW1_L.SetLine(lines[2], this);

                    LW2_L.SetLine(lines[3], this);
                    C2_L.SetLine(lines[4], this);
                    RW2_L.SetLine(lines[5], this);

                    LW3_L.SetLine(lines[6], this);
                    C3_L.SetLine(lines[7], this);
                    RW3_L.SetLine(lines[8], this);

                    LW4_L.SetLine(lines[9], this);
                    C4_L.SetLine(lines[10], this);
                    RW4_L.SetLine(lines[11], this);

                    LD1_L.SetLine(lines[12], this);
                    RD1_L.SetLine(lines[13], this);

                    LD2_L.SetLine(lines[14], this);
                    RD2_L.SetLine(lines[15], this);

                    LD3_L.SetLine(lines[16], this);
                    RD3_L.SetLine(lines[17], this);

                    G1_L.SetLine(lines[18], this);
                    G2_L.SetLine(lines[19], this);

                    S1_L.SetLine(lines[20], this);
                    S2_L.SetLine(lines[21], this);
                    S3_L.SetLine(lines[22], this);

                    I1_L.SetLine(lines[23], this);
                    I2_L.SetLine(lines[24], this);
                    I3_L.SetLine(lines[25], this);

                    PP1_L.SetLine(lines[26], this);
                    PP2_L.SetLine(lines[27], this);
                    PP3_L.SetLine(lines[28], this);
                    PP4_L.SetLine(lines[29], this);
                    PP5_L.SetLine(lines[30], this);

                    PK1_L.SetLine(lines[31], this);
                    PK2_L.SetLine(lines[32], this);
                    PK3_L.SetLine(lines[33], this);
                    PK4_L.SetLine(lines[34], this);

                    CO1_L.SetLine(lines[35], this);
                    CO2_L.SetLine(lines[36], this);
                    CO3_L.SetLine(lines[37], this);


                    // The cached path returns here, so clubChemistry is not updated from the
                    // cache.
                    return;
                }

                // Tab 0 uses the lineup already held in _selectedLine. Any other tab awaits
                // APIManager for the lineup of the team's userteamid.
                var lineup = tabId == 0 ? _selectedLine : await APIManager.Instance.getLine((int)team.userteamid);

                // A null lineup leaves every card and clubChemistry unchanged.
                if (lineup == null)
                {
                    return;
                }
                // Entry 38, just past the 38 card slots, carries the indicators, and the CHEMISTRY
                // indicator's number is shown in clubChemistry. If entry 38 has no such indicator,
                // FirstOrDefault returns null and the next line throws. The catch then logs it
                // before any card is filled.
                var chemistryIndic = lineup.ToList()[38].indicators.Where(s => s.id == (int)INDICATOR.CHEMISTRY).ToList().FirstOrDefault();
                this.clubChemistry.Text = chemistryIndic.number.ToString();


                // The slot mapping is the same as on the cached path above.
                LW1_L.SetLine(lineup[0], this);
                C1_L.SetLine(lineup[1], this);
                RW1_L.SetLine(lineup[2], this);

                LW2_L.SetLine(lineup[3], this);
                C2_L.SetLine(lineup[4], this);
                RW2_L.SetLine(lineup[5], this);

                LW3_L.SetLine(lineup[6], this);
                C3_L.SetLine(lineup[7], this);
                RW3_L.SetLine(lineup[8], this);

                LW4_L.SetLine(lineup[9], this);
                C4_L.SetLine(lineup[10], this);
                RW4_L.SetLine(lineup[11], this);

                LD1_L.SetLine(lineup[12], this);
                RD1_L.SetLine(lineup[13], this);

                LD2_L.SetLine(lineup[14], this);
                RD2_L.SetLine(lineup[15], this);

                LD3_L.SetLine(lineup[16], this);
                RD3_L.SetLine(lineup[17], this);

                G1_L.SetLine(lineup[18], this);
                G2_L.SetLine(lineup[19], this);

                S1_L.SetLine(lineup[20], this);
                S2_L.SetLine(lineup[21], this);
                S3_L.SetLine(lineup[22], this);

                I1_L.SetLine(lineup[23], this);
                I2_L.SetLine(lineup[24], this);
                I3_L.SetLine(lineup[25], this);

                PP1_L.SetLine(lineup[26], this);
                PP2_L.SetLine(lineup[27], this);
                PP3_L.SetLine(lineup[28], this);
                PP4_L.SetLine(lineup[29], this);
                PP5_L.SetLine(lineup[30], this);

                PK1_L.SetLine(lineup[31], this);
                PK2_L.SetLine(lineup[32], this);
                PK3_L.SetLine(lineup[33], this);
                PK4_L.SetLine(lineup[34], this);

                CO1_L.SetLine(lineup[35], this);
                CO2_L.SetLine(lineup[36], this);
                CO3_L.SetLine(lineup[37], this);



            }
            catch (Exception ex)
            {
                Console.WriteLine("E: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the per-user display settings stored under "LineSetting" plus the username, or
        /// builds defaults, then applies them through UpdateView. The direct cast throws if an
        /// object of another type is stored under that key. InitSettings has no catch of its own,
        /// so that exception goes to the constructor's catch.
        /// </summary>
        private void InitSettings()
        {
            _settings = (ObservableCollection<LineupSetting>)SettingManager.GetSetting("LineSetting" + SettingManager.Instance.Settings.Username);
       
            // When nothing is stored, eight defaults are used, in the order UpdateView expects:
            // SB, DD, G, S, I, PP, PK, CO. The defaults are only assigned to _settings here and
            // are not saved back.
            if(_settings == null)
            {
                _settings = new ObservableCollection<LineupSetting>()
                            {
                                new LineupSetting { completName = "Lines", code = "SB", oV = 1,uV = 0,oVLw = -3,uVLw = -3,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false, teamId = null },
                                new LineupSetting { completName = "Defense Pairs",code = "DD",oV = 1,uV = 0,oVLw = -4,uVLw = 0,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false,  teamId = null },
                                new LineupSetting { completName = "Goalie",code = "G",oV = 1,uV = 0,oVLw = 1,uVLw = 1,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false,  teamId = null },
                                new LineupSetting { completName = "Scratched",code = "S",oV = 1,uV = 1,oVLw = -4,uVLw = -4,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false, teamId = null },
                                new LineupSetting { completName = "Injured",code = "I",oV = 1,uV = 1,oVLw = -4,uVLw = -4,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false,  teamId = null },
                                new LineupSetting { completName = "Power Play",code = "PP",oV = 0,uV = 0,oVLw = -4,uVLw = -4,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false,  teamId = null },
                                new LineupSetting { completName = "Penalty Kill",code = "PK",oV = 0,uV = 0,oVLw = -4,uVLw = -4,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false, teamId = null },
                                new LineupSetting { completName = "Coaches",code = "CO",oV = 0,uV = 0,oVLw = -4,uVLw = -4,rating = true,marketValue = false,salary = false, invisible = false, unlimited = false, oppRating = false, teamId = null },
                            };
                        
                        } 

            UpdateView();
        }

        /// <summary>
        /// Applies each setting to a group of cards by its position in _settings, not by code or
        /// name. The first entry goes to the twelve forward cards, the second to the six defense
        /// cards, and so on up to the eighth, which goes to the coaches. Entries past the eighth
        /// are ignored, and a stored collection in a different order would give each group the
        /// setting of another group.
        /// </summary>
        private void UpdateView()
        {
            int index = 0;
            // Each invisible label is shown only when an entry with exactly this completName
            // exists and has invisible set. If no such entry exists, the label stays hidden.
            var forwardInvi = _settings.Where(s => s.completName == "Forwards").FirstOrDefault();
            lblForwardInvisible.IsVisible = forwardInvi?.invisible == true;

            var trinityInvi = _settings.Where(s => s.completName == "DEFDefense").FirstOrDefault();
            lblDefenseInvisible.IsVisible = trinityInvi?.invisible == true;

            var goalInvi = _settings.Where(s => s.completName == "G").FirstOrDefault();
            lblGoalieInvisible.IsVisible = goalInvi?.invisible == true;

            // index counts the entries visited so far, and the switch uses it to pick the card
            // group.
            foreach (LineupSetting setting in _settings)
            {
                switch (index)
                {
                    case 0: // SB
                        LW1_L.UpdateView(setting);
                        C1_L.UpdateView(setting);
                        RW1_L.UpdateView(setting);

                        LW2_L.UpdateView(setting);
                        C2_L.UpdateView(setting);
                        RW2_L.UpdateView(setting);

                        LW3_L.UpdateView(setting);
                        C3_L.UpdateView(setting);
                        RW3_L.UpdateView(setting);

                        LW4_L.UpdateView(setting);
                        C4_L.UpdateView(setting);
                        RW4_L.UpdateView(setting);
                        break;
                    case 1: // DD
                        LD1_L.UpdateView(setting);
                        RD1_L.UpdateView(setting);

                        LD2_L.UpdateView(setting);
                        RD2_L.UpdateView(setting);

                        LD3_L.UpdateView(setting);
                        RD3_L.UpdateView(setting);
                        break;
                    case 2: // G
                        G1_L.UpdateView(setting);
                        G2_L.UpdateView(setting);
                        break;
                    case 3: // Scratched
                        S1_L.UpdateView(setting);
                        S2_L.UpdateView(setting);
                        S3_L.UpdateView(setting);
                        break;
                    case 4: // Injured
                        I1_L.UpdateView(setting);
                        I2_L.UpdateView(setting);
                        I3_L.UpdateView(setting);
                        break;
                    case 5: // Power Play
                        PP1_L.UpdateView(setting);
                        PP2_L.UpdateView(setting);
                        PP3_L.UpdateView(setting);
                        PP4_L.UpdateView(setting);
                        PP5_L.UpdateView(setting);
                        break;
                    case 6: // Penalty Kill
                        PK1_L.UpdateView(setting);
                        PK2_L.UpdateView(setting);
                        PK3_L.UpdateView(setting);
                        PK4_L.UpdateView(setting);
                        break;
                    case 7: // Coaches
                        CO1_L.UpdateView(setting);
                        CO2_L.UpdateView(setting);
                        CO3_L.UpdateView(setting);
                        break;

                    // Any ninth or later entry reaches this case and changes nothing.
                    default:
                        break;
                }

                index++;
            }
        }
    }
}
