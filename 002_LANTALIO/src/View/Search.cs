/*
 * A player search form. The constructor fills each filter dropdown and wires its handler. Each
 * min/max pair rebuilds the other side's item list when one side changes, so the offered ranges
 * never cross. Index-reading getters turn selections back into ages, ratings, salaries, lengths
 * and enum values. The search button gathers them into the skater or goalie overload of
 * League.Search and either pushes a SearchList page or shows an error notification. GetPosition
 * also sets PositionForwards as a side effect, so that flag is only current right after a
 * GetPosition call.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Lists;
using LANTALIO.Visual;
using LANTALIO.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hockey_Legacy_2.Enumerable;
using LANTALIO.Enumerable;
using Hockey_Legacy_2.Model;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Search : HLMPage
    {
        /// <summary>
        /// Set only inside GetPosition. It is true when the Position index is not 0 or 2–6, which
        /// for this list means index 1, "Forwards"; GetPosition returns null in that case.
        /// BtnSearch_Clicked reads it straight after calling GetPosition so the two agree.
        /// </summary>
        bool PositionForwards { get; set; } = false;

        public Search() : base(true)
        {
            InitializeComponent();
            Render();
            // Both buttons take the team's primary color as seen against the content background,
            // and the text color is then derived from that background for contrast.
            btnClear.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnClear.TextColor = Controller.GetTextColor(btnClear.BackgroundColor);
            btnClear.OnClick = () => { BtnClear_Clicked(); };
            // Every control gets its properties first and Build last, the same order BuildDropDown
            // uses.
            btnClear.Build();
            btnSearch.BackgroundColor = Controller.PrimaryColorFromBackground(UserTeam, Theme.ContentColor);
            btnSearch.TextColor = Controller.GetTextColor(btnSearch.BackgroundColor);
            btnSearch.OnClick = () => { BtnSearch_Clicked(); };
            btnSearch.Build();
            // The order of these lists is a contract. GetPosition, GetPotential, GetMotivation,
            // GetHandedness, GetInjuryResistance and GetDiscipline map raw indices to values, so
            // inserting or reordering an entry here requires the matching getter to change too.
            List<string> positions = new List<string> { "None", "Forwards", "Center", "Left Wing", "Right Wing", "Defenseman", "Goaltender" };
            List<string> potentials = new List<string> { "None", "Franchise", "Elite", "Top 6 / Top 4 / Starter", "Top 9 / Top 6 / Low Starter", "4th line / 7th D / Backup", "Depth", "Minor" };
            List<string> motivations = new List<string> { "None", "Exact", "Elite", "High", "Medium", "Low", "Poor" };
            List<string> handednesses = new List<string> { "None", "Left", "Right" };
            List<string> injuries = new List<string> { "None", "High", "Medium", "Low" };
            // Country order is free, because GetCountry converts the displayed full name back
            // through Conv. Each entry must be a name Conv.GetCodeFromCountry accepts.
            List<string> countries = new List<string> { "None", Country.AUT.GetFullCountry(), Country.CAN.GetFullCountry(), Country.CZE.GetFullCountry(), Country.FIN.GetFullCountry(), Country.FRA.GetFullCountry(),
                                                        Country.DEU.GetFullCountry(), Country.ITA.GetFullCountry(), Country.LVA.GetFullCountry(), Country.NOR.GetFullCountry(), Country.RUS.GetFullCountry(),
                                                        Country.SVK.GetFullCountry(), Country.SWE.GetFullCountry(), Country.CHE.GetFullCountry(), Country.USA.GetFullCountry(), Country.DNK.GetFullCountry(),
                                                        Country.SVN.GetFullCountry(), Country.GBR.GetFullCountry(), Country.KAZ.GetFullCountry() };
            BuildDropDown(countries, null, ddCountry, "Nationality");
            BuildDropDown(positions, PositionIndexChanged, ddPosition, "Position");
            // ddPosition was just set to index 0, so GetPosition returns null here and the forward
            // player types are listed.
            BuildDropDown(GetPlayerTypeList(), PlayerTypeIndexChanged, ddPlayerType, "Player Type");
            BuildDropDown(potentials, PotentialIndexChanged, ddPotential, "Potential");
            BuildDropDown(motivations, MotivationIndexChanged, ddMotivation, "Motivation");
            // Handedness, Nationality and (through the empty MotivationIndexChanged) injury
            // resistance and discipline need no cross-updates; they are read only when searching.
            BuildDropDown(handednesses, (o) => { }, ddHandedness, "Handedness");
            BuildDropDown(injuries, MotivationIndexChanged, ddInjuryResistance, "Injury Resistance");
            BuildDropDown(injuries, MotivationIndexChanged, ddDiscipline, "Discipline");
            // Each list builder reads the partner dropdown's current selection. With that
            // selection at 0 or below, the age lists span 18–50, ratings 75–99, salary steps up to
            // League.MaxSalary, and lengths 1–8.
            BuildDropDown(GetAgeMinList(), AgeMinIndexChanged, ddAgeMin, "Age Min");
            BuildDropDown(GetAgeMaxList(), AgeMaxIndexChanged, ddAgeMax, "Age Max");
            // The int argument picks the pair inside GetMinOvr/GetMaxOvr: 0 overall, 1 offense, 2
            // defense.
            BuildDropDown(GetOvrMinList(0), OvrMinIndexChanged, ddOvrMin, "Overall Min");
            BuildDropDown(GetOvrMaxList(0), OvrMaxIndexChanged, ddOvrMax, "Overall Max");
            BuildDropDown(GetOvrMinList(1), OffMinIndexChanged, ddOffMin, "Offense Min");
            BuildDropDown(GetOvrMaxList(1), OffMaxIndexChanged, ddOffMax, "Offense Max");
            BuildDropDown(GetOvrMinList(2), DefMinIndexChanged, ddDefMin, "Defense Min");
            BuildDropDown(GetOvrMaxList(2), DefMaxIndexChanged, ddDefMax, "Defense Max");
            BuildDropDown(GetSalMinList(), SalMinIndexChanged, ddSalMin, "Salary Min");
            BuildDropDown(GetSalMaxList(), SalMaxIndexChanged, ddSalMax, "Salary Max");
            BuildDropDown(GetLgtMinList(), LgtMinIndexChanged, ddLgtMin, "Length Min");
            BuildDropDown(GetLgtMaxList(), LgtMaxIndexChanged, ddLgtMax, "Length Max");
            // Position starts at "None", where PositionIndexChanged would also hide the player
            // type, so it starts hidden.
            ddPlayerType.IsVisible = false;
            SetGameController();
            // Only the bottom margin grows, by the app's BottomMargin; the left, top and right
            // margins are copied unchanged.
            btnSearch.Margin = new Thickness(btnSearch.Margin.Left, btnSearch.Margin.Top, btnSearch.Margin.Right, btnSearch.Margin.Bottom + Controller.App.BottomMargin);
        }

        /// <summary>
        /// Registers the controls as rows for IGameController navigation in on-screen order, with
        /// min/max pairs sharing a row. The left stick's y value scrolls sv over xLayout.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = sv;
            GameControllerArray.AddRow(new List<IGameController> { btnClear });
            GameControllerArray.AddRow(new List<IGameController> { ddCountry });
            GameControllerArray.AddRow(new List<IGameController> { ddPosition });
            GameControllerArray.AddRow(new List<IGameController> { ddHandedness });
            GameControllerArray.AddRow(new List<IGameController> { ddPlayerType });
            GameControllerArray.AddRow(new List<IGameController> { ddPotential });
            GameControllerArray.AddRow(new List<IGameController> { ddMotivation });
            GameControllerArray.AddRow(new List<IGameController> { ddInjuryResistance });
            GameControllerArray.AddRow(new List<IGameController> { ddDiscipline });
            GameControllerArray.AddRow(new List<IGameController> { ddAgeMin, ddAgeMax });
            GameControllerArray.AddRow(new List<IGameController> { ddOvrMin, ddOvrMax });
            GameControllerArray.AddRow(new List<IGameController> { ddOffMin, ddOffMax });
            GameControllerArray.AddRow(new List<IGameController> { ddDefMin, ddDefMax });
            GameControllerArray.AddRow(new List<IGameController> { ddSalMin, ddSalMax });
            GameControllerArray.AddRow(new List<IGameController> { ddLgtMin, ddLgtMax });
            GameControllerArray.AddRow(new List<IGameController> { btnSearch });
            // Focus starts on Position rather than on the Clear button in the first row.
            GameControllerArray.SetActive(ddPosition);
            LeftThumbStick = ((x, y) =>
            {
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            });
        }

        private void BtnSearch_Clicked()
        {
            // Besides the return value, this refreshes PositionForwards, which is read below.
            Position? pos = GetPosition();

            int minOvr = GetMinOvr(0);
            int minOff = GetMinOvr(1);
            int minDef = GetMinOvr(2);
            // GetMinOvr defaults to 75 when nothing is chosen, and that is also the lowest value
            // its list offers. An unset minimum is replaced with 0 so it filters nothing. For
            // example, ddOvrMin on "None" gives 75 from GetMinOvr and 0 here. Unset maxima stay at
            // 99.
            if (ddOvrMin.SelectedIndex <= 0)
            {
                minOvr = 0;
            }
            if (ddOffMin.SelectedIndex <= 0)
            {
                minOff = 0;
            }
            if (ddDefMin.SelectedIndex <= 0)
            {
                minDef = 0;
            }

            // The min list shows step k at index k, so the index times 500000 is the amount. For
            // example, index 3 gives 1,500,000.
            int minSal = GetMinSal() == 0 ? 0 : GetMinSal() * 500000;
            // GetMaxSal returns the max index plus the min index, one past the step shown.
            // Example: min index 2 and max index 3 show "2000000"; GetMaxSal gives 5, and (5 - 1)
            // * 500000 = 2,000,000. With no max chosen, the bound is League.MaxSalary itself.
            int maxSal = ddSalMax.SelectedIndex <= 0 ? League.MaxSalary : (GetMaxSal() - 1) * 500000;
            // The min length index equals the shown length, because that list starts at 1. The max
            // is parsed from its text, because its list start moves with the min. Unset values
            // give 0 and 8.
            int minLgt = GetMinLgt();
            int maxLgt = GetMaxLgt();
            // Only when all four salary and length dropdowns are unset are all four bounds sent as
            // 0. If any one is set, the unset ones keep their defaults. For example, with only a
            // salary minimum of 1,000,000 the call gets 1,000,000, League.MaxSalary, 0 and 8.
            if (ddSalMin.SelectedIndex <= 0 && ddSalMax.SelectedIndex <= 0 && ddLgtMin.SelectedIndex <= 0 && ddLgtMax.SelectedIndex <= 0)
            {
                minSal = 0;
                maxSal = 0;
                minLgt = 0;
                maxLgt = 0;
            }

            // Anything other than goalie goes to the skater search, including a null position from
            // "None" or "Forwards".
            if (pos != Position.G)
            {
                // A null array means no position filter. "Forwards" then replaces it with the
                // three forward positions.
                Position[] positions = pos == null ? null : new Position[] { (Position)pos };
                if (PositionForwards)
                {
                    positions = new Position[] { Position.LW, Position.C, Position.RW };
                }
                // The bounds are passed as overall, salary, length, then defense (type 2) before
                // offense (type 1).
                List<Skater> list = League.Search(GetCountry(), positions, GetHandedness(), GetPlayerType(), GetPotential(),GetMotivation(), GetMinAge(), GetMaxAge(),
                                                  minOvr, GetMaxOvr(0), minSal, maxSal, minLgt, maxLgt,
                                                  minDef, GetMaxOvr(2), minOff, GetMaxOvr(1),GetInjuryResistance(), GetDiscipline());
                if (list.Count > 0)
                {
                    Controller.Push(new SearchList(list), true);
                }
                else
                {
                    Controller.Notification("No player found", NotificationType.Error);
                }
            }
            else
            {
                // The goalie overload takes no positions, player type or offense/defense bounds;
                // only the overall pair is used. This matches PositionIndexChanged hiding the
                // offense and defense dropdowns for goalies.
                List<Goalie> list = League.Search(GetCountry(), GetHandedness(), GetPotential(), GetMotivation(), GetMinAge(), GetMaxAge(),
                                                  minOvr, GetMaxOvr(0), minSal, maxSal, minLgt, maxLgt,GetInjuryResistance(), GetDiscipline());
                if (list.Count > 0)
                {
                    Controller.Push(new SearchList(list), true);
                }
                else
                {
                    Controller.Notification("No player found", NotificationType.Error);
                }
            }
        }

        /// <summary>
        /// Both indices of each min/max pair are reset before either list is rebuilt, because each
        /// builder reads the partner's selection. For example, GetAgeMaxList starts at GetMinAge(),
        /// which is 18 only once ddAgeMin is back at 0.
        /// </summary>
        private void BtnClear_Clicked()
        {
            ddCountry.SelectedIndex = 0;
            ddPosition.SelectedIndex = 0;
            ddPlayerType.IsVisible = true;
            // Rebuilt after ddPosition is reset, so GetPlayerTypeList yields the forward list.
            ddPlayerType.ItemsSource = GetPlayerTypeList();
            ddPlayerType.Build();
            ddPlayerType.SelectedIndex = 0;
            ddPotential.SelectedIndex = 0;
            ddMotivation.SelectedIndex = 0;
            ddInjuryResistance.SelectedIndex = 0;
            ddDiscipline.SelectedIndex = 0;
            ddAgeMin.SelectedIndex = 0;
            ddAgeMax.SelectedIndex = 0;
            ddAgeMax.ItemsSource = GetAgeMaxList();
            ddAgeMax.Build();
            ddAgeMin.ItemsSource = GetAgeMinList();
            ddAgeMin.Build();
            ddOvrMin.SelectedIndex = 0;
            ddOvrMax.SelectedIndex = 0;
            ddOvrMax.ItemsSource = GetOvrMaxList(0);
            ddOvrMax.Build();
            ddOvrMin.ItemsSource = GetOvrMinList(0);
            ddOvrMin.Build();
            ddOffMin.SelectedIndex = 0;
            ddOffMax.SelectedIndex = 0;
            ddOffMax.ItemsSource = GetOvrMaxList(1);
            ddOffMax.Build();
            ddOffMin.ItemsSource = GetOvrMinList(1);
            ddOffMin.Build();
            ddDefMin.SelectedIndex = 0;
            ddDefMax.SelectedIndex = 0;
            ddDefMax.ItemsSource = GetOvrMaxList(2);
            ddDefMax.Build();
            ddDefMin.ItemsSource = GetOvrMinList(2);
            ddDefMin.Build();
            ddSalMin.SelectedIndex = 0;
            ddSalMax.SelectedIndex = 0;
            ddSalMax.ItemsSource = GetSalMaxList();
            ddSalMax.Build();
            ddSalMin.ItemsSource = GetSalMinList();
            ddSalMin.Build();
            ddLgtMin.SelectedIndex = 0;
            ddLgtMax.SelectedIndex = 0;
            ddLgtMax.ItemsSource = GetLgtMaxList();
            ddLgtMax.Build();
            ddLgtMin.ItemsSource = GetLgtMinList();
            ddLgtMin.Build();
            // Undoes any hiding done when Goalie was selected.
            ddDefMax.IsVisible = true;
            ddDefMin.IsVisible = true;
            ddOffMax.IsVisible = true;
            ddOffMin.IsVisible = true;
            // The success popup is pushed directly through Rg.Plugins.Popup and the returned task
            // is discarded, so the method does not wait for it.
            _ = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Notifications.Notification("Clear succesful", NotificationType.Success), true);
        }

        /// <summary>
        /// The player type list is rebuilt first so it matches the new position. Goalie hides the
        /// offense/defense pairs and shows the single "Hybrid" type; a specific skater or
        /// "Forwards" shows everything; "None" hides only the player type. Hidden pairs keep their
        /// selections, but the goalie search never reads them.
        /// </summary>
        private void PositionIndexChanged(object o)
        {
            ddPlayerType.ItemsSource = GetPlayerTypeList();
            ddPlayerType.Build();
            Position? pos = GetPosition();
            if (pos == Position.G)
            {
                ddDefMax.IsVisible = false;
                ddDefMin.IsVisible = false;
                ddOffMax.IsVisible = false;
                ddOffMin.IsVisible = false;
                ddPlayerType.IsVisible = true;
            }
            else if (pos != null || ddPosition.SelectedIndex == 1)
            {
                ddDefMax.IsVisible = true;
                ddDefMin.IsVisible = true;
                ddOffMax.IsVisible = true;
                ddOffMin.IsVisible = true;
                ddPlayerType.IsVisible = true;
            }
            else
            {
                ddPlayerType.IsVisible = false;
            }
        }

        /// <summary>
        /// No-op handlers. MotivationIndexChanged is also attached to Injury Resistance and
        /// Discipline.
        /// </summary>
        private void PlayerTypeIndexChanged(object o)
        {

        }

        private void PotentialIndexChanged(object o)
        {

        }

        private void MotivationIndexChanged(object o)
        {

        }

        /// <summary>
        /// The max side's values are index-based relative to the current min (see GetMaxAge), so
        /// after the list shifts the old choice is found again by its text. For example, with max
        /// "30" and min changed to 25, the list becomes None, 25–50 and "30" is reselected at index
        /// 6. If the min passes the old max, the old text is gone and is not restored.
        /// </summary>
        private void AgeMinIndexChanged(object o)
        {
            string item = ddAgeMax.SelectedItem;
            ddAgeMax.ItemsSource = GetAgeMaxList();
            ddAgeMax.Build();
            if (item != "" && ddAgeMax.ItemsSource.Contains(item))
            {
                ddAgeMax.SelectedItem = item;
            }
        }

        /// <summary>
        /// The mirror case: the min list is cut off at the new maximum, and the previous min is
        /// kept by text when it is still offered.
        /// </summary>
        private void AgeMaxIndexChanged(object o)
        {
            string item = ddAgeMin.SelectedItem;
            ddAgeMin.ItemsSource = GetAgeMinList();
            ddAgeMin.Build();
            if (item != "" && ddAgeMin.ItemsSource.Contains(item))
            {
                ddAgeMin.SelectedItem = item;
            }
        }

        /// <summary>
        /// Same text-preserving rebuild for the overall pair. The offense and defense handlers
        /// below differ only in the type argument and dropdowns.
        /// </summary>
        private void OvrMinIndexChanged(object o)
        {
            string item = ddOvrMax.SelectedItem;
            ddOvrMax.ItemsSource = GetOvrMaxList(0);
            ddOvrMax.Build();
            if (item != "" && ddOvrMax.ItemsSource.Contains(item))
            {
                ddOvrMax.SelectedItem = item;
            }
        }

        private void OvrMaxIndexChanged(object o)
        {
            string item = ddOvrMin.SelectedItem;
            ddOvrMin.ItemsSource = GetOvrMinList(0);
            ddOvrMin.Build();
            if (item != "" && ddOvrMin.ItemsSource.Contains(item))
            {
                ddOvrMin.SelectedItem = item;
            }
        }

        private void OffMinIndexChanged(object o)
        {
            string item = ddOffMax.SelectedItem;
            ddOffMax.ItemsSource = GetOvrMaxList(1);
            ddOffMax.Build();
            if (item != "" && ddOffMax.ItemsSource.Contains(item))
            {
                ddOffMax.SelectedItem = item;
            }
        }

        private void OffMaxIndexChanged(object o)
        {
            string item = ddOffMin.SelectedItem;
            ddOffMin.ItemsSource = GetOvrMinList(1);
            ddOffMin.Build();
            if (item != "" && ddOffMin.ItemsSource.Contains(item))
            {
                ddOffMin.SelectedItem = item;
            }
        }

        private void DefMinIndexChanged(object o)
        {
            string item = ddDefMax.SelectedItem;
            ddDefMax.ItemsSource = GetOvrMaxList(2);
            ddDefMax.Build();
            if (item != "" && ddDefMax.ItemsSource.Contains(item))
            {
                ddDefMax.SelectedItem = item;
            }
        }

        private void DefMaxIndexChanged(object o)
        {
            string item = ddDefMin.SelectedItem;
            ddDefMin.ItemsSource = GetOvrMinList(2);
            ddDefMin.Build();
            if (item != "" && ddDefMin.ItemsSource.Contains(item))
            {
                ddDefMin.SelectedItem = item;
            }
        }

        /// <summary>
        /// Salary entries are amounts, so keeping the text keeps the same amount. The max list
        /// restarts at the new min step (GetSalMaxList).
        /// </summary>
        private void SalMinIndexChanged(object o)
        {
            string item = ddSalMax.SelectedItem;
            ddSalMax.ItemsSource = GetSalMaxList();
            ddSalMax.Build();
            if (item != "" && ddSalMax.ItemsSource.Contains(item))
            {
                ddSalMax.SelectedItem = item;
            }
        }

        private void SalMaxIndexChanged(object o)
        {
            string item = ddSalMin.SelectedItem;
            ddSalMin.ItemsSource = GetSalMinList();
            ddSalMin.Build();
            if (item != "" && ddSalMin.ItemsSource.Contains(item))
            {
                ddSalMin.SelectedItem = item;
            }
        }

        /// <summary>
        /// The length max list begins at max(1, min), so the kept text is the same length whenever
        /// it is still within range.
        /// </summary>
        private void LgtMinIndexChanged(object o)
        {
            string item = ddLgtMax.SelectedItem;
            ddLgtMax.ItemsSource = GetLgtMaxList();
            ddLgtMax.Build();
            if (item != "" && ddLgtMax.ItemsSource.Contains(item))
            {
                ddLgtMax.SelectedItem = item;
            }
        }

        private void LgtMaxIndexChanged(object o)
        {
            string item = ddLgtMin.SelectedItem;
            ddLgtMin.ItemsSource = GetLgtMinList();
            ddLgtMin.Build();
            if (item != "" && ddLgtMin.ItemsSource.Contains(item))
            {
                ddLgtMin.SelectedItem = item;
            }
        }

        /// <summary>
        /// Goalies get one entry with no "None", and GetPlayerType ignores the dropdown for them
        /// anyway. The defense and forward lists are in the index order GetPlayerType decodes. A
        /// null position (None/Forwards) uses the forward list.
        /// </summary>
        private List<string> GetPlayerTypeList()
        {
            Position? pos = GetPosition();
            if (pos == Position.G)
            {
                return new List<string> { "Hybrid"};
            } else if (pos == Position.D)
            {
                return new List<string> { "None", "Defensive Defenseman", "Offensive Defenseman", "Two Way Defenseman" };
            } else
            {
                return new List<string> { "None", "Sniper", "Power Forward", "Two Way Forward", "Playmaker", "Enforcer" };
            }
        }

        /// <summary>
        /// Index i shows age 17 + i, which GetMinAge reverses. For example, with a max of 30 the
        /// list is None, 18–30.
        /// </summary>
        private List<string> GetAgeMinList()
        {
            List<string> ages = new List<string> { "None" };
            for (int i = 18; i < GetMaxAge() + 1; i++)
            {
                ages.Add(i.ToString());
            }
            return ages;
        }

        /// <summary>
        /// Starts at the current minimum, so index k shows GetMinAge() + k − 1, which is exactly
        /// what GetMaxAge computes.
        /// </summary>
        private List<string> GetAgeMaxList()
        {
            List<string> ages = new List<string> { "None" };
            for (int i = GetMinAge(); i < 51; i++)
            {
                ages.Add(i.ToString());
            }
            return ages;
        }

        /// <summary>
        /// The minimum ratings run from 75 up to and including the current max of the chosen type.
        /// </summary>
        private List<string> GetOvrMinList(int type)
        {
            List<string> ovrs = new List<string> { "None" };
            for (int i = 75; i < GetMaxOvr(type) + 1; i++)
            {
                ovrs.Add(i.ToString());
            }
            return ovrs;
        }

        /// <summary>
        /// Runs from the current min of that type up to 99, so index k shows GetMinOvr(type) + k −
        /// 1.
        /// </summary>
        private List<string> GetOvrMaxList(int type)
        {
            List<string> ovrs = new List<string> { "None" };
            for (int i = GetMinOvr(type); i < 100; i++)
            {
                ovrs.Add(i.ToString());
            }
            return ovrs;
        }

        /// <summary>
        /// GetMaxSal is one past the shown max step when a max is chosen, so the exclusive bound
        /// stops at that max. For example, with no min and max index 3 ("1000000"), GetMaxSal is 3
        /// and the list is None, 500000, 1000000. With no max it stops one step below MaxSalary /
        /// 500000.
        /// </summary>
        private List<string> GetSalMinList()
        {
            List<string> sals = new List<string> { "None" };
            for (int i = 1; i < GetMaxSal(); i++)
            {
                sals.Add((i * 500000).ToString());
            }
            return sals;
        }

        /// <summary>
        /// Runs from the min step through MaxSalary / 500000 inclusive, using integer division.
        /// With no min the first amount is 0, which is why GetMaxSal subtracts 1.
        /// </summary>
        private List<string> GetSalMaxList()
        {
            List<string> sals = new List<string> { "None" };
            for (int i = GetMinSal(); i < (League.MaxSalary / 500000) + 1; i++)
            {
                sals.Add((i * 500000).ToString());
            }
            return sals;
        }

        /// <summary>
        /// Lengths 1 through the current max, so the index equals the length.
        /// </summary>
        private List<string> GetLgtMinList()
        {
            List<string> lngs = new List<string> { "None" };
            for (int i = 1; i < GetMaxLgt() + 1; i++)
            {
                lngs.Add(i.ToString());
            }
            return lngs;
        }

        /// <summary>
        /// Math.Max keeps 0 out of the list when no min is set (GetMinLgt returns 0). The list
        /// therefore does not start at a fixed value, and GetMaxLgt parses the text instead of
        /// using the index.
        /// </summary>
        private List<string> GetLgtMaxList()
        {
            List<string> lngs = new List<string> { "None" };
            for (int i = Math.Max(1, GetMinLgt()); i < 9; i++)
            {
                lngs.Add(i.ToString());
            }
            return lngs;
        }

        /// <summary>
        /// Index 0 ("None") or no selection (negative) gives the floor 18. Otherwise index k is age
        /// 17 + k.
        /// </summary>
        private int GetMinAge()
        {
            if (ddAgeMin.SelectedIndex <= 0)
                return 18;
            return ddAgeMin.SelectedIndex - 1 + 18;
        }

        /// <summary>
        /// Relative to the current minimum. For example, with min index 3 (20) and max index 5, the
        /// result is 5 − 1 + 20 = 24, the fifth entry of None, 20, 21, 22, 23, 24.
        /// </summary>
        private int GetMaxAge()
        {
            if (ddAgeMax.SelectedIndex <= 0)
                return 50;
            return ddAgeMax.SelectedIndex - 1 + GetMinAge();
        }

        /// <summary>
        /// Any type other than 0 or 1 reads the defense dropdown. An unset min gives 75, the lowest
        /// value offered, and index k is 74 + k.
        /// </summary>
        private int GetMinOvr(int type)
        {
            DropDown dd = null;
            if (type == 0)
            {
                dd = ddOvrMin;
            } else if (type == 1)
            {
                dd = ddOffMin;
            } else
            {
                dd = ddDefMin;
            }
            if (dd.SelectedIndex <= 0)
                return 75;
            return dd.SelectedIndex - 1 + 75;
        }

        /// <summary>
        /// Unset gives 99. Otherwise the value is relative to the same type's min, as in
        /// GetOvrMaxList. For example, with min 80 and index 4, it is 4 − 1 + 80 = 83.
        /// </summary>
        private int GetMaxOvr(int type)
        {
            DropDown dd = null;
            if (type == 0)
            {
                dd = ddOvrMax;
            }
            else if (type == 1)
            {
                dd = ddOffMax;
            }
            else
            {
                dd = ddDefMax;
            }
            if (dd.SelectedIndex <= 0)
                return 99;
            return dd.SelectedIndex - 1 + GetMinOvr(type);
        }

        /// <summary>
        /// Returns a step count, not an amount: index k means k × 500000.
        /// </summary>
        private int GetMinSal()
        {
            if (ddSalMin.SelectedIndex <= 0)
                return 0;
            return ddSalMin.SelectedIndex;
        }

        /// <summary>
        /// Unset gives MaxSalary / 500000 as a step count. Otherwise it is the max index plus the
        /// min steps, which is one past the shown step, as the salary math in BtnSearch_Clicked
        /// accounts for.
        /// </summary>
        private int GetMaxSal()
        {
            if (ddSalMax.SelectedIndex <= 0)
                return League.MaxSalary / 500000;
            return ddSalMax.SelectedIndex + GetMinSal();
        }

        private int GetMinLgt()
        {
            if (ddLgtMin.SelectedIndex <= 0)
                return 0;
            return ddLgtMin.SelectedIndex;
        }

        /// <summary>
        /// The shown text is parsed with Convert.ToInt16 and widened to int. Unset gives 8, the top
        /// of GetLgtMaxList.
        /// </summary>
        private int GetMaxLgt()
        {
            if (ddLgtMax.SelectedIndex <= 0)
                return 8;
            return Convert.ToInt16(ddLgtMax.SelectedItem);
        }

        /// <summary>
        /// Indices 1–6 map in list order. Any other nonzero index, including 7 and a negative one,
        /// falls through to Minor.
        /// </summary>
        private Potential? GetPotential()
        {
            if (ddPotential.SelectedIndex == 0)
            {
                return null;
            } else if (ddPotential.SelectedIndex == 1)
            {
                return Potential.Franchise;
            } else if (ddPotential.SelectedIndex == 2)
            {
                return Potential.Elite;
            } else if (ddPotential.SelectedIndex == 3)
            {
                return Potential.Top6;
            }
            else if (ddPotential.SelectedIndex == 4)
            {
                return Potential.Top9;
            } else if (ddPotential.SelectedIndex == 5)
            {
                return Potential.Bottom9;
            } else if (ddPotential.SelectedIndex == 6)
            {
                return Potential.Depth;
            }
            return Potential.Minor;
        }

        private Position? GetPosition()
        {
            // Reset first so each call recomputes the flag. The fallthrough at the end (index 1,
            // or any index not listed) sets it to true and returns null.
            PositionForwards = false;
            if (ddPosition.SelectedIndex == 0)
            {
                return null;
            } else if (ddPosition.SelectedIndex == 2)
            {
                return Position.C;
            } else if (ddPosition.SelectedIndex == 3)
            {
                return Position.LW;
            }
            else if (ddPosition.SelectedIndex == 4)
            {
                return Position.RW;
            }
            else if (ddPosition.SelectedIndex == 5)
            {
                return Position.D;
            }
            else if (ddPosition.SelectedIndex == 6)
            {
                return Position.G;
            }
            PositionForwards = true;
            return null;
        }

        /// <summary>
        /// Index 0 is no filter, 1–5 map in list order, and anything else becomes Poor.
        /// </summary>
        private Motivation? GetMotivation()
        {
            if (ddMotivation.SelectedIndex == 0)
            {
                return null;
            }
            else if (ddMotivation.SelectedIndex == 1)
            {
                return Motivation.Exact;
            }
            else if (ddMotivation.SelectedIndex == 2)
            {
                return Motivation.Elite;
            }
            else if (ddMotivation.SelectedIndex == 3)
            {
                return Motivation.High;
            }
            else if (ddMotivation.SelectedIndex == 4)
            {
                return Motivation.Medium;
            }
            else if (ddMotivation.SelectedIndex == 5)
            {
                return Motivation.Low;
            }
            return Motivation.Poor;
        }

        /// <summary>
        /// Anything other than 0 or 1 is treated as right-handed.
        /// </summary>
        private Handed? GetHandedness()
        {
            if (ddHandedness.SelectedIndex == 0)
            {
                return null;
            } else if (ddHandedness.SelectedIndex == 1)
            {
                return Handed.L;
            }
            return Handed.R;
        }

        /// <summary>
        /// The High/Medium/Low labels reuse Motivation values. Any index beyond 2, or a negative
        /// one, gives Low. GetDiscipline below uses the same mapping for the same list.
        /// </summary>
        private Motivation? GetInjuryResistance()
        {
            if (ddInjuryResistance.SelectedIndex == 0)
            {
                return null;
            } else if (ddInjuryResistance.SelectedIndex == 1)
            {
                return Motivation.High;
            } else if (ddInjuryResistance.SelectedIndex == 2)
            {
                return Motivation.Medium;
            }
            return Motivation.Low;
        }

        private Motivation? GetDiscipline()
        {
            if (ddDiscipline.SelectedIndex == 0)
            {
                return null;
            }
            else if (ddDiscipline.SelectedIndex == 1)
            {
                return Motivation.High;
            }
            else if (ddDiscipline.SelectedIndex == 2)
            {
                return Motivation.Medium;
            }
            return Motivation.Low;
        }

        /// <summary>
        /// The full name is mapped back to its code, and the code to the Country value.
        /// </summary>
        private Country? GetCountry()
        {
            if (ddCountry.SelectedIndex == 0)
            {
                return null;
            }
            return Conv.GetCountryFromShort(Conv.GetCodeFromCountry(ddCountry.SelectedItem));
        }

        /// <summary>
        /// GetPosition is called again here, which also reassigns PositionForwards for the same
        /// selection. Goalies always return HYB whatever the dropdown shows. The forward mapping
        /// also covers "Forwards" (index 1), whose position is null. Unlisted indices fall through
        /// to TWD or ENF.
        /// </summary>
        private PlayerType? GetPlayerType()
        {
            Position? pos = GetPosition();
            if (pos == Position.G)
            {
                return PlayerType.HYB;
            } else if (pos == Position.D)
            {
                if (ddPlayerType.SelectedIndex <= 0)
                {
                    return null;
                }
                else if (ddPlayerType.SelectedIndex == 1)
                {
                    return PlayerType.DFD;
                }
                else if (ddPlayerType.SelectedIndex == 2)
                {
                    return PlayerType.OFD;
                }
                return PlayerType.TWD;
            }
            else if (pos != null || ddPosition.SelectedIndex == 1)
            {
                if (ddPlayerType.SelectedIndex <= 0)
                {
                    return null;
                }
                else if (ddPlayerType.SelectedIndex == 1)
                {
                    return PlayerType.SNP;
                }
                else if (ddPlayerType.SelectedIndex == 2)
                {
                    return PlayerType.PWF;
                }
                else if (ddPlayerType.SelectedIndex == 3)
                {
                    return PlayerType.TWF;
                }
                else if (ddPlayerType.SelectedIndex == 4)
                {
                    return PlayerType.PLM;
                }
                return PlayerType.ENF;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The selection goes to 0 after Build, so each dropdown starts on its first entry, "None"
        /// in every list this page builds.
        /// </summary>
        private void BuildDropDown(List<string> list, Action<object> action, DropDown dropDown, string title)
        {
            dropDown.ItemsSource = list;
            dropDown.OnItemSelected = action;
            dropDown.Title = title;
            dropDown.Build();
            dropDown.SelectedIndex = 0;
        }

        /// <summary>
        /// Both the scroll content layout and the inner stack use the theme's content color.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            stk.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            // The page title is also pushed to the Controller so it can show it.
            Title = "Search";
            Controller.SetTitle(Title);
        }

        /// <summary>
        /// This page sets no images, gestures or toolbar items; the overrides are empty.
        /// </summary>
        public override void SetImages()
        {

        }

        public override void SetGestures()
        {
           
        }

        public override void SetToolbar()
        {

        }
    }
}
