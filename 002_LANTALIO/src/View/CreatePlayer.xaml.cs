/*
 * Both constructors build the form the same way: InitializeComponent, then Render, then
 * Constructor, which sets hints, default values and drop-down lists. After that, the create
 * constructor sets a birth date and starts in player mode. The edit constructor copies the given
 * player into the fields and hides the prospect switch. SetProspect and SetGoalie show or hide
 * field groups, and ReadInt lets hidden fields pass validation. BtnCreate_Clicked checks every
 * field. It then either writes the values onto Player in a career, or builds a semicolon-separated
 * line, saves it through the active roster and reloads the custom players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Form that creates a custom player or prospect, or edits an existing one. Outside a career
    /// the result is written to the roster's custom player file as one line, in the layout
    /// League.GetCustomPlayerFromString (players) or GetCustomProspectFromString (prospects)
    /// reads: type 1 custom player, 0 custom prospect, 2 edited player, 3 edited prospect. From a
    /// running career (isFromGame) the player is changed in memory only, and its team and
    /// contract are left alone.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePlayer : HLMPage
    {
        /// <summary>
        /// Set only by the edit constructor and null in create mode.
        /// </summary>
        private Player Player { get; set; }
        private Action OnDone { get; set; }
        private bool IsFromGame { get; set; }
        /// <summary>
        /// Chooses between a new id and Player.ID, the kind code of the saved line, the button
        /// text, the page title and the first focused controller row.
        /// </summary>
        private bool CreateMode { get; set; }

        /// <summary>
        /// These strings must match the Position and Handed enum names, because BtnCreate_Clicked
        /// turns the selections back into enums with Enum.Parse.
        /// </summary>
        private static readonly List<string> Positions = new List<string> { "LW", "C", "RW", "D", "G" };
        private static readonly List<string> Hands = new List<string> { "L", "R" };
        /// <summary>
        /// The three discipline values the player file can hold.
        /// </summary>
        private static readonly List<string> Disciplines = new List<string> { Motivation.High.ToString(), Motivation.Medium.ToString(), Motivation.Low.ToString() };

        public CreatePlayer(Action onDone, bool isFromGame) : base(true)
        {
            CreateMode = true;
            OnDone = onDone;
            IsFromGame = isFromGame;

            InitializeComponent();
            Render();
            Constructor();

            // Birth date defaults to 1 January, 25 years before League.Year. This is also the
            // default passed to SetDate in Constructor.
            ddBirthdate.SetSelectedItem(new DateTime(League.Year - 25, 1, 1));
            // Starts as a player: the draft fields are hidden, and the contract fields are shown
            // unless the form comes from a career.
            SetProspect(false);
            SetGameController();
        }

        public CreatePlayer(Player player, Action onDone, bool isFromGame = false) : base(true)
        {
            CreateMode = false;
            Player = player;
            OnDone = onDone;
            IsFromGame = isFromGame;

            InitializeComponent();
            Render();
            Constructor();

            tfFirstname.Text = player.FirstName;
            tfLastname.Text = player.LastName;
            ddBirthdate.SetSelectedItem(player.Birthday);
            ddCountry.SetSelectedItem(player.Country.ToString());
            ddPosition.SetSelectedItem(player.Position.ToString());
            ddHanded.SetSelectedItem(player.Handed.ToString());
            tfHeight.Text = player.Height.ToString();
            tfWeight.Text = player.Weight.ToString();
            tfNumber.Text = player.FavoriteNumber.ToString();
            tfOffense.Text = player.OOffense.ToString();
            tfDefense.Text = player.ODefense.ToString();
            ddPotential.SetSelectedItem(player.Potential.ToString());
            // HYB is not among the Type items, so for such a player the drop-down keeps its TWF
            // default.
            if (player.PlayerType != PlayerType.HYB) ddType.SetSelectedItem(player.PlayerType.ToString());
            ddMotivation.SetSelectedItem(player.Motivation.ToString());
            // A discipline outside the three offered values leaves the Medium default selected.
            if (Disciplines.Contains(player.Discipline.ToString())) ddDiscipline.SetSelectedItem(player.Discipline.ToString());
            tfInjury.Text = Convert.ToInt32(player.InjuryResistance).ToString();

            Rookie rookie = player as Rookie;
            if (rookie != null)
            {
                ddDraftClass.SetSelectedItem(rookie.DraftClass.ToString());
                tfDraftYear.Text = rookie.GeneratedDraftYear.ToString();
            }
            else
            {
                // If no team matches TeamID, as for a free agent, the drop-down keeps "Free
                // Agent".
                Team team = League.TeamList.FirstOrDefault(x => x.ID == player.TeamID);
                if (team != null) ddTeam.SetSelectedItem(team.CityName);
                // With no contract, both salary and length show 0.
                tfSalary.Text = player.Contract == null ? "0" : player.Contract.Salary.ToString();
                tfLength.Text = player.Contract == null ? "0" : player.Contract.Lenght.ToString();
            }

            // A player stays a player and a prospect stays a prospect when edited.
            stkProspect.IsVisible = false;
            // This runs after the position has been selected, so the goalie layout that
            // SetProspect applies through SetGoalie matches the player.
            SetProspect(rookie != null);

            btnCreate.Text = "UPDATE";
            SetGameController();
        }

        private void Constructor()
        {
            tfFirstname.Build("Firstname");
            tfLastname.Build("Lastname");
            tfHeight.Build("Height (ft in, 61 = 6'1\")");
            tfWeight.Build("Weight (lbs)");
            tfNumber.Build("Number");
            tfOffense.Build("Offense");
            tfDefense.Build("Defense");
            tfInjury.Build("Durability");
            tfSalary.Build("Salary");
            tfLength.Build("Length");
            tfDraftYear.Build("Draft year");

            // These are create-mode defaults. The edit constructor overwrites them afterwards.
            tfHeight.Text = "61";
            tfWeight.Text = "195";
            tfNumber.Text = "0";
            tfOffense.Text = "50";
            tfDefense.Text = "50";
            tfInjury.Text = "2";
            tfSalary.Text = "0";
            tfLength.Text = "0";
            tfDraftYear.Text = League.Year.ToString();

            ddBirthdate.SetTitle("Birthdate");
            // Birth years range from 45 to 15 years before League.Year.
            ddBirthdate.SetDate(new DateTime(League.Year - 45, 1, 1), new DateTime(League.Year - 15, 12, 31), new DateTime(League.Year - 25, 1, 1));

            BuildDropDown(Enum.GetNames(typeof(Country)).ToList(), ddCountry, "Nationality", Country.CAN.ToString());
            BuildDropDown(Positions, ddPosition, "Position", "C");
            BuildDropDown(Hands, ddHanded, "Shoots", "L");
            // The Null entries of Potential and Motivation, and HYB for Type, are left out, so
            // none of them can be chosen.
            BuildDropDown(Enum.GetNames(typeof(Potential)).Where(x => x != Potential.Null.ToString()).ToList(), ddPotential, "Potential", Potential.Top9.ToString());
            BuildDropDown(Enum.GetNames(typeof(PlayerType)).Where(x => x != PlayerType.HYB.ToString()).ToList(), ddType, "Type", PlayerType.TWF.ToString());
            BuildDropDown(Enum.GetNames(typeof(Motivation)).Where(x => x != Motivation.Null.ToString()).ToList(), ddMotivation, "Motivation", Motivation.Medium.ToString());
            BuildDropDown(Disciplines, ddDiscipline, "Discipline", Motivation.Medium.ToString());
            BuildDropDown(Enum.GetNames(typeof(DraftClass)).ToList(), ddDraftClass, "Draft class", DraftClass.R1.ToString());

            // Index 0 is the free agents (team 100); the teams follow sorted by name, and Save maps
            // the name back to the team.
            List<string> teams = new List<string> { "Free Agent" };
            // The team drop-down index is one more than the team's place in this sorted list. Save
            // relies only on index 0 and on the city name.
            teams.AddRange(League.TeamList.OrderBy(x => x.CityName).Select(x => x.CityName));
            BuildDropDown(teams, ddTeam, "Team", "Free Agent");

            // Changing the position shows or hides the goalie fields at once.
            ddPosition.OnItemSelected = (o) => SetGoalie(ddPosition.SelectedItem == "G");

            // The label toggles the switch. The switch's Toggled handler then calls SetProspect,
            // which sets IsToggled to the value it already has.
            lblProspect.OnClick = () => swProspect.IsToggled = !swProspect.IsToggled;
            swProspect.Toggled += (s, e) => SetProspect(e.Value);

            btnCreate.BackgroundColor = Theme.HLMRed;
            btnCreate.TextColor = Color.White;
            btnCreate.Margin = new Thickness(0, 5, 0, Controller.App.BottomMargin);
            btnCreate.Build();
            btnCreate.OnClick = BtnCreate_Clicked;

            // In a running career the team, the contract and the position stay as they are.
            if (IsFromGame)
            {
                stkProspect.IsVisible = false;
                blockContract.IsVisible = false;
                stkContract.IsVisible = false;
                // Position cannot be changed for a player in a career.
                ddPosition.IsEnabled = false;
            }
        }

        private void BuildDropDown(List<string> list, DropDown dropDown, string title, string selected)
        {
            dropDown.ItemsSource = list;
            dropDown.Title = title;
            dropDown.Build();
            dropDown.SetSelectedItem(selected);
        }

        /// <summary>
        /// A prospect has a draft class and year instead of a team and contract.
        /// </summary>
        private void SetProspect(bool prospect)
        {
            swProspect.IsToggled = prospect;
            blockDraft.IsVisible = prospect;
            stkDraft.IsVisible = prospect;
            // Contract fields appear only for a non-prospect outside a career. This matches which
            // fields BtnCreate_Clicked validates.
            blockContract.IsVisible = !prospect && !IsFromGame;
            stkContract.IsVisible = !prospect && !IsFromGame;
            SetGoalie(ddPosition.SelectedItem == "G");
        }

        /// <summary>
        /// A goalie has one rating, goaltending, and no player type.
        /// </summary>
        private void SetGoalie(bool goalie)
        {
            tfDefense.IsVisible = !goalie;
            ddType.IsVisible = !goalie;
            // Goalies keep one visible rating in tfOffense. BtnCreate_Clicked copies it into
            // defense.
            tfOffense.Build(goalie ? "Goaltending" : "Offense");
        }

        private void SetGameController()
        {
            GameControllerArray.ScrollView = sv;
            LeftThumbStick = (x, y) => LayoutFactory.ScrollViewScroll(sv, xLayout, y);

            GameControllerArray.AddRow(new List<IGameController>() { lblProspect });
            GameControllerArray.AddRow(new List<IGameController>() { tfFirstname, tfLastname });
            GameControllerArray.AddRow(new List<IGameController>() { ddBirthdate });
            GameControllerArray.AddRow(new List<IGameController>() { ddCountry });
            GameControllerArray.AddRow(new List<IGameController>() { ddPosition, ddHanded });
            GameControllerArray.AddRow(new List<IGameController>() { tfHeight, tfWeight });
            GameControllerArray.AddRow(new List<IGameController>() { tfNumber });
            GameControllerArray.AddRow(new List<IGameController>() { tfOffense, tfDefense });
            GameControllerArray.AddRow(new List<IGameController>() { ddPotential, ddType });
            GameControllerArray.AddRow(new List<IGameController>() { ddMotivation, ddDiscipline });
            GameControllerArray.AddRow(new List<IGameController>() { tfInjury });
            GameControllerArray.AddRow(new List<IGameController>() { ddTeam });
            GameControllerArray.AddRow(new List<IGameController>() { tfSalary, tfLength });
            GameControllerArray.AddRow(new List<IGameController>() { ddDraftClass, tfDraftYear });
            GameControllerArray.AddRow(new List<IGameController>() { btnCreate });
            // Focus starts on the prospect row only when creating outside a career. Otherwise
            // lblProspect is hidden, so focus starts on row 1, the name fields.
            GameControllerArray.SetActive(CreateMode && !IsFromGame ? 0 : 1, 0);
        }

        /// <summary>
        /// Reads a whole number in [min, max] from the field and marks the field when it is not one.
        /// </summary>
        private bool ReadInt(TextField tf, int min, int max, out int value)
        {
            // Null text counts as empty, and surrounding spaces are trimmed, so " 75 " reads as
            // 75. The bounds are inclusive.
            bool ok = int.TryParse((tf.Text ?? "").Trim(), out value) && value >= min && value <= max;
            tf.SetError(!ok);
            if (!ok) tf.SetErrorText(min + " to " + max);
            return ok || !tf.IsVisible;
        }

        /// <summary>
        /// Names are required; a ';' would break the line layout of the player file.
        /// </summary>
        private bool ReadName(TextField tf, out string value)
        {
            // Semicolons are removed before trimming, so "a;b" becomes "ab", and a name made only
            // of ';' and spaces is rejected as empty.
            value = (tf.Text ?? "").Replace(";", "").Trim();
            bool ok = value != "";
            tf.SetError(!ok);
            if (!ok) tf.SetErrorText("Required");
            return ok;
        }

        private void BtnCreate_Clicked()
        {
            bool prospect = swProspect.IsToggled;
            bool goalie = ddPosition.SelectedItem == "G";

            // The &= operator evaluates its right side every time, so every field is checked and
            // marked even after one has failed.
            bool valid = ReadName(tfFirstname, out string first);
            valid &= ReadName(tfLastname, out string last);
            // Heights are kept as feet then inches (Player.Height): 511 is 5'11", 61 is 6'1".
            valid &= ReadInt(tfHeight, 50, 611, out int height);
            valid &= ReadInt(tfWeight, 100, 400, out int weight);
            valid &= ReadInt(tfNumber, 0, 99, out int number);
            valid &= ReadInt(tfOffense, 1, 99, out int offense);
            valid &= ReadInt(tfDefense, 1, 99, out int defense);
            // Injury proneness, 0 to 3 as Player.InjuryResistance holds it.
            valid &= ReadInt(tfInjury, 0, 3, out int injury);
            int salary = 0, length = 0, draftYear = 0;
            if (prospect)
            {
                // A draft year must lie between 5 years before and 10 years after League.Year.
                valid &= ReadInt(tfDraftYear, League.Year - 5, League.Year + 10, out draftYear);
            }
            else if (!IsFromGame)
            {
                // Salary and length are checked only where their fields are shown. Otherwise both
                // stay 0.
                valid &= ReadInt(tfSalary, 0, 100000000, out salary);
                valid &= ReadInt(tfLength, 0, 8, out length);
            }

            if (!valid)
            {
                Controller.Notification("Some fields are incomplete", NotificationType.Error);
                return;
            }
            // Goalies have a single rating, so defense takes the offense (goaltending) value.
            if (goalie) defense = offense;

            DateTime birth = ddBirthdate.GetDate();
            Position position = (Position)Enum.Parse(typeof(Position), ddPosition.SelectedItem);
            Handed handed = (Handed)Enum.Parse(typeof(Handed), ddHanded.SelectedItem);
            Country country = (Country)Enum.Parse(typeof(Country), ddCountry.SelectedItem);
            Potential potential = (Potential)Enum.Parse(typeof(Potential), ddPotential.SelectedItem);
            Motivation motivation = (Motivation)Enum.Parse(typeof(Motivation), ddMotivation.SelectedItem);
            Motivation discipline = (Motivation)Enum.Parse(typeof(Motivation), ddDiscipline.SelectedItem);
            // Goalies always get HYB, whatever the hidden Type drop-down holds.
            PlayerType type = goalie ? PlayerType.HYB : (PlayerType)Enum.Parse(typeof(PlayerType), ddType.SelectedItem);

            // In a career, nothing is written to the file. The fields go straight onto Player, and
            // its position, team and contract are left unchanged.
            if (IsFromGame)
            {
                Player.FirstName = first;
                Player.LastName = last;
                Player.Birthday = birth;
                Player.Country = country;
                Player.Handed = handed;
                Player.Height = height;
                Player.Weight = weight;
                Player.FavoriteNumber = number;
                Player.OOffense = offense;
                Player.ODefense = defense;
                Player.Potential = potential;
                Player.Motivation = motivation;
                Player.Discipline = discipline;
                Player.PlayerType = type;
                Player.InjuryResistance = injury;
                Finish("Player updated");
                return;
            }

            // An edit reuses the existing id, so the saved line applies to that player.
            int id = CreateMode ? GetNewId() : Player.ID;
            string d = ";";
            string line;
            if (prospect)
            {
                DraftClass draftClass = (DraftClass)Enum.Parse(typeof(DraftClass), ddDraftClass.SelectedItem);
                // A new prospect, or one that is already custom, is saved as type 0. A prospect
                // that was not custom is saved as type 3, an edited prospect.
                string kind = CreateMode || Player.Custom ? "0" : "3";
                // Field order: kind, id, names, height, weight, birth year/month/day, position,
                // handed, country, offense, defense, potential, motivation, type, draft class,
                // draft year, injury, number, discipline. Potential is lowered by one and floored
                // at 0. Discipline is its enum value minus one.
                line = kind + d + id + d + first + d + last + d + height + d + weight + d + birth.Year + d + birth.Month + d + birth.Day + d +
                    position + d + handed + d + country + d + offense + d + defense + d +
                    Math.Max(0, Conv.ToInt(potential) - 1) + d + Conv.ToMotivationInt(motivation.ToString()) + d + Conv.ToLoadInt(type) + d +
                    (int)draftClass + d + draftYear + d + injury + d + number + d + ((int)discipline - 1);
            }
            else
            {
                string kind = CreateMode || Player.Custom ? "1" : "2";
                // Index 0 ("Free Agent"), or no selection (-1), maps to the free-agent team. Any
                // other name is matched back to its team by CityName.
                int teamId = ddTeam.SelectedIndex <= 0 ? League.UFA_TEAM_ID : League.TeamList.First(x => x.CityName == ddTeam.SelectedItem).ID;
                // A free agent has no contract. A new contract counts from the base year; an
                // edited one keeps the year it was signed.
                if (teamId == League.UFA_TEAM_ID)
                {
                    // A free agent is saved with salary 0 and length 0, whatever was typed.
                    salary = 0;
                    length = 0;
                }
                int signed = !CreateMode && Player.Contract != null ? Player.Contract.YearSigned : League.BASE_YEAR;
                // Draft data is kept only when the edited player has exactly four entries.
                // Otherwise all four are -1. The fourth entry is written after handed, apart from
                // the other three.
                int[] drafted = !CreateMode && Player.Drafted != null && Player.Drafted.Length == 4 ? Player.Drafted : new int[] { -1, -1, -1, -1 };
                line = kind + d + id + d + first + d + last + d + height + d + weight + d + birth.Year + d + birth.Month + d + birth.Day + d +
                    drafted[0] + d + drafted[1] + d + drafted[2] + d + position + d + handed + d + drafted[3] + d + teamId + d + country + d +
                    offense + d + defense + d + Math.Max(0, Conv.ToInt(potential) - 1) + d + Conv.ToMotivationInt(motivation.ToString()) + d +
                    signed + d + length + d + salary + d + Conv.ToLoadInt(type) + d + injury + d + number + d + ((int)discipline - 1);
            }

            // The line is saved before the reload, so LoadCustomPlayer reads the new entry.
            League.ActiveRoster.SavePlayer(line);
            // The custom and edited lists are read again from the file just written.
            League.LoadCustomPlayer();
            Finish(CreateMode ? "Player created" : "Player updated");
        }

        /// <summary>
        /// One more than the highest id used by the league, its prospects and the custom players.
        /// </summary>
        private int GetNewId()
        {
            // For example, if the league's highest id is 500, the highest custom player id 520 and
            // there are no custom prospects, the new id is 521.
            int max = League.GetId();
            if (League.CustomPlayer.Count > 0) max = Math.Max(max, League.CustomPlayer.Max(x => x.ID));
            if (League.CustomRookie.Count > 0) max = Math.Max(max, League.CustomRookie.Max(x => x.ID));
            return max + 1;
        }

        private void Finish(string message)
        {
            // The page is popped before OnDone runs, so the callback runs with this form already
            // removed. The success notification comes last.
            Controller.Pop();
            OnDone?.Invoke();
            Controller.Notification(message, NotificationType.Success);
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
            stkInfo.BackgroundColor = Theme.ItemColor;
            stkAttributes.BackgroundColor = Theme.ItemColor;
            stkContract.BackgroundColor = Theme.ItemColor;
            stkDraft.BackgroundColor = Theme.ItemColor;
            lblProspect.TextColor = Theme.LightTextColor;
            // Each text field recolours itself. Fields hidden by SetProspect or SetGoalie are
            // recoloured as well.
            foreach (var tf in new TextField[] { tfFirstname, tfLastname, tfHeight, tfWeight, tfNumber, tfOffense, tfDefense, tfInjury, tfSalary, tfLength, tfDraftYear })
            {
                tf.SetColors();
            }
        }

        public override void SetText()
        {
            // The title is chosen by mode and also passed to Controller.SetTitle.
            Title = CreateMode ? "Create Player" : "Edit Player";
            Controller.SetTitle(Title);
        }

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
