/*
 * Provides a page for creating a new custom coach or editing an existing one. The page collects
 * form fields, validates them, and encodes them as one semicolon-separated record. The record is
 * saved to the active roster and parsed back into a Coach that is added to, or replaces an entry
 * in, League.CustomsCoaches. The edit constructor fills the form from the coach and then snapshots
 * its values, so an update with no changes can be refused. A picked face image is held in a
 * pending file until save, when it becomes the coach's face file; leaving the page deletes the
 * pending file. Controls are also placed in a grid so a game controller can move between them.
 */
using FFImageLoading.Forms;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoachEditor : HLMPage
    {
        /// <summary>
        /// Callback run at the end of Create, after the record is saved and the custom coach list
        /// is updated.
        /// </summary>
        private Action OnCreated { get; set; }
        /// <summary>
        /// True for the parameterless-coach constructor. It selects new-id versus existing-id logic
        /// in Create, add versus replace in Save, and which validation and comparison path runs.
        /// </summary>
        private bool CreateMode { get; set; }
        /// <summary>
        /// Snapshot of the text fields, taken at the end of the edit constructor and read by
        /// Compare. It is never set in create mode, so Compare must only run when editing.
        /// </summary>
        private string[] StringArray { get; set; }
        private int[] IntArray { get; set; }
        private bool[] BoolArray { get; set; }
        /// <summary>
        /// Birthdate snapshot for Compare, taken with the other snapshots in the edit constructor.
        /// </summary>
        private DateTime DateTime { get; set; }
        private Coach Coach { get; set; }
        /// <summary>
        /// Current face image path for the form. An empty string means no face (or one removed with
        /// DELETE); the pending file path means a newly picked iOS image. ManageFace acts on this
        /// value at save.
        /// </summary>
        private string FacePath { get; set; }



        /// <summary>
        /// Create mode starts with an empty face and shows the "add image" placeholder. Dropdowns
        /// are left on their "Select" entry, which Validate treats as unanswered.
        /// </summary>
        public CoachEditor(Action onCreated) : base(true)
        {
            CreateMode = true;

            InitializeComponent();
            Render();
            FacePath = "";
            stkImagePlus.IsVisible = true;

            OnCreated = onCreated;

            btnCreate.Margin = new Thickness(0, 5, 0, Controller.App.BottomMargin);

            // Constructor fills every dropdown and resets it to index 0, so it must run before any
            // SelectedItem is assigned.
            Constructor();
            SetGameController();
        }

        /// <summary>
        /// Edit mode. Constructor runs first to fill the dropdowns, then each control is set from
        /// the coach, and the snapshots are taken last so Compare sees the coach's own values as
        /// the baseline.
        /// </summary>
        public CoachEditor(Coach coach, Action onCreated) : base(true)
        {
            Coach = coach;
            FacePath = Coach.FacePath;
            CreateMode = false;

            OnCreated = onCreated;

            InitializeComponent();
            Render();


            Constructor();

            // The stored face is shown only if its path is non-empty and the file still exists;
            // otherwise the placeholder is shown.
            face.IsVisible = FacePath != "" && File.Exists(FacePath);
            stkImagePlus.IsVisible = !face.IsVisible;
            if (stkImagePlus.IsVisible == false)
            {
                face.Source = FacePath;
            }

            tfFirstname.Text        = coach.FirstName;
            tfLastname.Text         = coach.LastName;
            ddBirthdate.SetSelectedItem(coach.Birthday);
            ddCountry.SelectedItem  = coach.Country.GetFullCountry();
            ddInterest.SelectedItem = coach.TeamInterest.ToString();
            ddStyle.SelectedItem    = coach.Style.ToString();
            // ToLetter turns a numeric rating into one of the letter grades in the rating list, so
            // the dropdown can select it by text.
            ddOffense.SelectedItem       = coach.ToLetter(coach.Offense);
            ddDefense.SelectedItem       = coach.ToLetter(coach.Defense);
            ddGoaltending.SelectedItem   = coach.ToLetter(coach.Goaltending);
            ddPowerPlay.SelectedItem     = coach.ToLetter(coach.PowerPlay);
            ddPenaltyKill.SelectedItem   = coach.ToLetter(coach.PenaltyKill);
            ddDevelopment.SelectedItem   = coach.ToLetter(coach.Development);

            stkFreeAgentHidden.IsVisible = false;

            // A TeamId of -1 marks a free agent. Toggling the switch raises SwFreeAgent_Toggled,
            // which hides the contract fields.
            if (coach.TeamId == -1)
            {
                swFreeAgent.IsToggled = true;
            }
            else
            {
                swFreeAgent.IsToggled = false;
                stkContract.IsVisible = true;
                lblContractInformation.IsVisible = true;
                Team t = League.GetTeam(Coach.TeamId);
                // A coach employed by a minor team is shown under its parent team's city. Create
                // maps the Minor Head Coach role back to the affiliate when saving.
                if (t.IsMinor)
                    t = League.GetTeam(t.Affiliate);
                ddTeam.SelectedItem = t.CityName;

                if (Coach.Contract != null)
                {
                    tfSalary.Text = Coach.Contract.Salary.ToString();
                    ddLenght.SelectedItem = Coach.Contract.Lenght.ToString();
                    // The role enum name is turned into spaced words so it matches a RoleList
                    // entry such as "Major Head Coach".
                    ddRole.SelectedItem = Conv.ToSpaceCapital(coach.EmployedRole.ToString(), false);
                    stkFreeAgentHidden.IsVisible = true;
                }
            }

            btnCreate.Text = "UPDATE";
            btnCreate.Margin = new Thickness(0, 5, 0, Controller.App.BottomMargin);

            // These snapshots must come after every control has been filled; taken earlier,
            // Compare would report changes the user never made.
            StringArray = BuildStringArray();
            DateTime    = ddBirthdate.GetDate();
            BoolArray   = BuildBoolArray();
            IntArray    = BuildIntArray();

            SetGameController();
        }

        /// <summary>
        /// Shared setup for both constructors. Every list starts with "Select" at index 0, which
        /// ValidateDropDown rejects. Item order matters because Create turns SelectedIndex values
        /// into stored numbers.
        /// </summary>
        private void Constructor()
        {
            List<string> RatingCoach    = new List<string>{ "Select", "A+", "A", "B+", "B", "C+", "C", "D+", "D", "E+", "E" };
            List<string> CountryList    = new List<string>{ "Select", "Austria", "Australia", "Canada", "Czech Republic", "Denmark", "Estonia", "Finland", "France", "Germany", "Italy", "Kazakhstan", "Latvia", "Netherlands", "Norway", "Poland", "Russia", "Slovakia", "Slovenia", "Sweden", "Switzerland", "United Kingdom", "United States", "Other" };
            List<string> StyleList      = new List<string>{ "Select", PlayStyle.Offensive.ToString(), PlayStyle.Defensive.ToString(), PlayStyle.Balanced.ToString() };
            List<string> InterestList   = new List<string>{ "Select", Status.Contender.ToString(), Status.Pretender.ToString(), Status.Rebuilding.ToString() };
            List<string> LenghtList     = new List<string>{ "Select", "8" , "7", "6", "5", "4", "3", "2", "1" };
            List<string> RoleList       = new List<string>{ "Select", "Major Head Coach", "Major Assistant Coach", "Minor Head Coach" };

            lblFreeAgent.OnClick = () =>
            {
                swFreeAgent.IsToggled = !swFreeAgent.IsToggled;
            };

            // Team names are sorted by city. Validate picks the team by index from a list sorted
            // the same way, so both sorts must stay identical.
            List<string> tl = new List<string>() { "Select" };
            foreach(Team team in League.TeamList.OrderBy(x => x.CityName))
            {
                tl.Add(team.CityName);
            }
            
            tfFirstname.Build("Firstname");
            tfLastname.Build("Lastname");

            // The birthdate picker covers the base year minus 70 up to the base year itself, and
            // defaults to 45 years before it.
            int year = 2019;
            ddBirthdate.SetTitle("Birthdate");
            ddBirthdate.SetDate(new DateTime(year - 70, 1, 1), new DateTime(year, 1, 1), new DateTime(year - 45, 1, 1));

            BuildDropDown(CountryList, null, ddCountry, "Nationality");
            BuildDropDown(InterestList, null, ddInterest, "Interest");
            BuildDropDown(StyleList, null, ddStyle, "Style");

            // All six rating dropdowns share one list ordered from best to worst. Create stores 10
            // minus the index, so "A+" (index 1) becomes 9 and "E" (index 10) becomes 0.
            BuildDropDown(RatingCoach, null, ddOffense, "Offense");
            BuildDropDown(RatingCoach, null, ddDefense, "Defense");
            BuildDropDown(RatingCoach, null, ddGoaltending, "Goaltending");
            BuildDropDown(RatingCoach, null, ddPowerPlay, "Power Play");
            BuildDropDown(RatingCoach, null, ddPenaltyKill, "Penalty Kill");
            BuildDropDown(RatingCoach, null, ddDevelopment, "Development");

            BuildDropDown(RoleList, null, ddRole, "Role");

            BuildDropDown(tl, null, ddTeam, "Team");
            BuildDropDown(LenghtList, null, ddLenght, "Length");
            tfSalary.Build("Salary");

            btnCreate.BackgroundColor = Controller.Theme.HLMRed;
            btnCreate.TextColor = Color.White;
            btnCreate.Build();
            btnCreate.OnClick = BtnCreate_Clicked;
            
            swFreeAgent.Toggled += SwFreeAgent_Toggled;
        }

        /// <summary>
        /// Builds the navigation grid for game controller input, one row per form line, in
        /// on-screen order. The left stick scrolls the page.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = sv;

            LeftThumbStick                      = (x, y) => LayoutFactory.ScrollViewScroll(sv, xLayout, y);

            // The image selector has no control of its own to navigate to, so a generic controller
            // highlights it on focus, clears the highlight on blur, and opens the image menu when
            // activated.
            GenericGameController gC = new GenericGameController(() => { stkImageSelector.BackgroundColor = Theme.DrawerSelectedColor; },
                                                                 () => { stkImageSelector.BackgroundColor = Color.Transparent; },
                                                                 async () => { ImageClick(); },
                                                                 () => { });

            GameControllerArray.AddRow(new List<IGameController>() { gC });
            GameControllerArray.AddRow(new List<IGameController>() { tfFirstname, tfLastname });
            GameControllerArray.AddRow(new List<IGameController>() { ddBirthdate });
            GameControllerArray.AddRow(new List<IGameController>() { ddCountry });
            GameControllerArray.AddRow(new List<IGameController>() { ddInterest });
            GameControllerArray.AddRow(new List<IGameController>() { ddStyle });
            GameControllerArray.AddRow(new List<IGameController>() { ddOffense, ddDefense });
            GameControllerArray.AddRow(new List<IGameController>() { ddGoaltending, ddPowerPlay });
            GameControllerArray.AddRow(new List<IGameController>() { ddPenaltyKill, ddDevelopment });
            GameControllerArray.AddRow(new List<IGameController>() { lblFreeAgent });
            GameControllerArray.AddRow(new List<IGameController>() { tfSalary });
            GameControllerArray.AddRow(new List<IGameController>() { ddLenght });
            GameControllerArray.AddRow(new List<IGameController>() { ddRole });
            GameControllerArray.AddRow(new List<IGameController>() { ddTeam });
            GameControllerArray.AddRow(new List<IGameController>() { btnCreate });

            // Focus starts on the first row, the image selector.
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// In both modes the order is the same: validate, save through Create, pop the page, then
        /// show a notification. In edit mode Compare stops an update that changes nothing.
        /// </summary>
        private async void BtnCreate_Clicked()
        {
            if (CreateMode == true)
            {
                if (Validate())
                {
                    Create();
                    LANTALIO.Control.Controller.Pop();
                    await PopupNavigation.Instance.PushAsync(new Notification("Coach created", NotificationType.Success), true);
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error), true);
                }
            }
            else
            {
                if (Validate())
                {
                    if (Compare())
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification("Nothing has changed", NotificationType.Error), true);
                    }
                    else
                    {
                        Create();
                        LANTALIO.Control.Controller.Pop();
                        await PopupNavigation.Instance.PushAsync(new Notification("Coach updated", NotificationType.Success), true);
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new Notification("Some fields are incomplete", NotificationType.Error), true);
                }
            }
        }

        /// <summary>
        /// Returns true when the form still matches the snapshots taken by the edit constructor. It
        /// checks the birthdate, then the text, switch and dropdown-index arrays element by
        /// element, then the face path. It stops at the first difference.
        /// </summary>
        private bool Compare()
        {
            string[]    a = BuildStringArray();
            DateTime    d = ddBirthdate.GetDate();
            bool[]      b = BuildBoolArray();
            int[]       i = BuildIntArray();

            bool eq = DateTime == d;
            if (eq == true)
                for (int j = 0; j < a.Length && eq == true; j++)
                    eq = a[j] == StringArray[j];
            if (eq == true)
                for (int j = 0; j < b.Length && eq == true; j++)
                    eq = b[j] == BoolArray[j];
            if (eq == true)
                for (int j = 0; j < i.Length && eq == true; j++)
                    eq = i[j] == IntArray[j];
            // A changed face path alone counts as a change, so adding or removing an image is
            // enough to allow an update.
            if (eq == true && Coach != null)
                eq = FacePath == Coach.FacePath;

            return eq;
        }

        /// <summary>
        /// Maps the Interest dropdown index to a stored value. Index 1 (Contender) gives 3, index 2
        /// (Pretender) gives 2, and every other index, including 3 (Rebuilding), gives 0.
        /// </summary>
        private int GetInterestFromInt(int i)
        {
            if (i == 1)
                return 3;
            else if (i == 2)
                return 2;
            else
                return 0;
        }

        /// <summary>
        /// Encodes the form as one record. Fields are joined with ';' in a fixed order: id, names,
        /// country code, birth year, month and day, interest, style, six ratings, salary, length,
        /// team id, role. Save parses this same string back into a Coach, so the order must not
        /// change.
        /// </summary>
        private void Create()
        {
            // A new coach takes the highest custom coach id plus one, or 1000 when there are no
            // custom coaches yet. Editing keeps the coach's id.
            int id = 1000;
            if (CreateMode == true)
            {
                if (League.CustomsCoaches.Count() > 0)
                    id = League.CustomsCoaches.Max(x => x.Id) + 1;
            }
            else
                id = Coach.Id;
            // Semicolons in the names become commas, and in the salary they are dropped, because
            // ';' separates fields in the record.
            string firstname    = tfFirstname.Text?.Replace(";", ",");
            string lastname     = tfLastname.Text?.Replace(";", ",");
            DateTime birthdate  = ddBirthdate.GetDate();
            string country      = Conv.GetCodeFromCountry(ddCountry.SelectedItem);
            int interest        = GetInterestFromInt(ddInterest.SelectedIndex);
            // Style and role are stored as index minus one, so "Offensive" is 0 and "Minor Head
            // Coach" is 2.
            int playstyle       = ddStyle.SelectedIndex - 1;
            // A free agent is written with salary 0, length 0 and team -1, whatever the hidden
            // contract fields still hold.
            string salary       = swFreeAgent.IsToggled ? "0" : tfSalary.Text.Replace(";", "");
            string teamID       = swFreeAgent.IsToggled ? "-1" : League.TeamList.First(x => x.CityName == ddTeam.SelectedItem).ID.ToString();
            string lenght       = swFreeAgent.IsToggled ? "0" : ddLenght.SelectedItem;
            int role            = ddRole.SelectedIndex - 1;

            // Role 2 (Minor Head Coach) is stored against the selected team's affiliate instead of
            // the team itself.
            if (teamID != "-1" && role == 2)
                teamID = League.TeamList.First(x => x.CityName == ddTeam.SelectedItem).Affiliate.ToString();

            string offense      = (10 - ddOffense.SelectedIndex).ToString();
            string defense      = (10 - ddDefense.SelectedIndex).ToString();
            string goaltending  = (10 - ddGoaltending.SelectedIndex).ToString();
            string powerplay    = (10 - ddPowerPlay.SelectedIndex).ToString();
            string penaltykill  = (10 - ddPenaltyKill.SelectedIndex).ToString();
            string development  = (10 - ddDevelopment.SelectedIndex).ToString();


            DateTime finalDate  = new DateTime(2020, 9, 15);
            int age             = finalDate.Year - birthdate.Year;
            if (birthdate.Date > finalDate.AddYears(-age)) age--;

            List<string> attributes = new List<string>();
            attributes.Add(id.ToString());
            attributes.Add(firstname);
            attributes.Add(lastname);
            attributes.Add(country);
            attributes.Add(birthdate.Year.ToString());
            attributes.Add(birthdate.Month.ToString());
            attributes.Add(birthdate.Day.ToString());
            attributes.Add(interest.ToString());
            attributes.Add(playstyle.ToString());
            attributes.Add(offense.ToString());
            attributes.Add(defense.ToString());
            attributes.Add(goaltending.ToString());
            attributes.Add(powerplay.ToString());
            attributes.Add(penaltykill.ToString());
            attributes.Add(development.ToString());
            attributes.Add(salary.ToString());
            attributes.Add(lenght.ToString());
            attributes.Add(teamID);
            attributes.Add(role.ToString());

            // Each field is followed by ';', and the last character is then cut off. Three fields
            // "1000", "A", "B" give "1000;A;B".
            string result = "";
            foreach (string attribute in attributes)
            {
                result += attribute + ";";
            }
            result = result.Substring(0, result.Length - 1);

            // Newlines are removed so the record stays on a single line.
            Save(result.Replace(Environment.NewLine, ""));

            OnCreated();
        }

        private string[] BuildStringArray() => new string[] { tfFirstname.Text, tfLastname.Text, tfSalary.Text };
        private bool[] BuildBoolArray() => new bool[] { swFreeAgent.IsToggled };
        private int[] BuildIntArray() => new int[] { ddCountry.SelectedIndex, ddInterest.SelectedIndex, ddStyle.SelectedIndex, ddOffense.SelectedIndex, ddDefense.SelectedIndex, ddGoaltending.SelectedIndex, ddPowerPlay.SelectedIndex, ddPenaltyKill.SelectedIndex, ddDevelopment.SelectedIndex, ddTeam.SelectedIndex, ddLenght.SelectedIndex, ddRole.SelectedIndex };

        /// <summary>
        /// Saves the record to the roster first, then parses it into a new Coach and sets its face.
        /// In create mode the coach is appended; in edit mode it replaces the list entry with the
        /// same id.
        /// </summary>
        private void Save(string content)
        {
            League.ActiveRoster.SaveCoaches(content);

            if (CreateMode == true)
            {
                Coach c = new Coach(content);
                ManageFace(c);
                League.CustomsCoaches.Add(c);
            }
            else
            {
                Coach c = new Coach(content);
                ManageFace(c);
                // First throws if no custom coach has this id, so edit mode assumes the coach
                // being edited is in League.CustomsCoaches.
                League.CustomsCoaches[League.CustomsCoaches.IndexOf(League.CustomsCoaches.First(x => x.Id == c.Id))] = c;
            }
        }

        private void ManageFace(Coach p)
        {
            // A freshly picked image waits in pending.png until save. While FacePath still points
            // at it (DELETE clears FacePath), it is then moved to this coach's "c"+id face file.
            // Any old file is deleted first because File.Move throws if the destination already exists.
            if (FacePath == League.ActiveRoster.GetFaces() + "pending.png" && File.Exists(League.ActiveRoster.GetFaces() + "pending.png"))
            {
                if (File.Exists(League.ActiveRoster.GetFace("c" + p.Id)))
                {
                    File.Delete(League.ActiveRoster.GetFace("c" + p.Id));
                }
                File.Move(League.ActiveRoster.GetFaces() + "pending.png", League.ActiveRoster.GetFace("c" + p.Id));
                p.FacePath = League.ActiveRoster.GetFace("c" + p.Id);
                return;
            }
            else if (FacePath == "")
            {
                if (File.Exists(League.ActiveRoster.GetFace("c" + p.Id)))
                {
                    File.Delete(League.ActiveRoster.GetFace("c" + p.Id));
                    return;
                }
            }
            // Otherwise the chosen path is kept as it is. This covers an unchanged face and a path
            // returned by the Android picker.
            p.FacePath = FacePath;
        }

        /// <summary>
        /// Marks each invalid control and combines the results with &amp;= so every field is
        /// checked and flagged in one pass instead of stopping at the first error. Contract fields
        /// are checked only when the coach is not a free agent.
        /// </summary>
        private bool Validate()
        {
            bool result = true;

            result &= ValidateTextField(tfFirstname);
            result &= ValidateTextField(tfLastname);
            result &= ValidateDropDown(ddCountry, 0);
            result &= ValidateDropDown(ddInterest, 0);
            result &= ValidateDropDown(ddStyle, 0);
            result &= ValidateDropDown(ddOffense, 0);
            result &= ValidateDropDown(ddDefense, 0);
            result &= ValidateDropDown(ddGoaltending, 0);
            result &= ValidateDropDown(ddPowerPlay, 0);
            result &= ValidateDropDown(ddPenaltyKill, 0);
            result &= ValidateDropDown(ddDevelopment, 0);

            if (swFreeAgent.IsToggled == false)
            {
                // The role-slot check needs both a role and a team. Without them, only the plain
                // "Select" checks below run.
                if (ddRole.SelectedItem != "Select" && ddTeam.SelectedIndex > 0)
                {
                    result &= ValidateDropDown(ddRole, 0);
                    CoachingRole role = (CoachingRole)(ddRole.SelectedIndex - 1);
                    // The team is taken by index from a list sorted by city, matching the sorted
                    // team dropdown (minus one for "Select").
                    int team = League.TeamList.OrderBy(x => x.CityName).ToList()[ddTeam.SelectedIndex - 1].ID; 
                    // A Minor Head Coach is stored against the affiliate, as Create does.
                    if (role == CoachingRole.MinorHeadCoach)
                        team = League.GetTeam(team).Affiliate;
                    if (CreateMode)
                    {
                        bool qte = false;
                        // A team may hold up to two Major Assistant Coaches, so a count above one
                        // is a conflict. For the head coach roles, any existing holder is a
                        // conflict.
                        if (role == CoachingRole.MajorAssistantCoach)
                            qte = League.CustomsCoaches.Count(x => x.TeamId == team && x.EmployedRole == role) > 1;
                        else
                            qte = League.CustomsCoaches.Count(x => x.TeamId == team && x.EmployedRole == role) > 0;

                        ddRole.SetError(qte);
                        result &= !qte;
                    }
                    else
                    {
                        // When editing, the coach being edited is left out of the count, so
                        // keeping the same team and role is not a conflict with itself.
                        bool qte = false;
                        if (role == CoachingRole.MajorAssistantCoach)
                            qte = League.CustomsCoaches.Count(x => x.Id != Coach.Id && x.TeamId == team && x.EmployedRole == role) > 1;
                        else
                            qte = League.CustomsCoaches.Count(x => x.Id != Coach.Id && x.TeamId == team && x.EmployedRole == role) > 0;

                        ddRole.SetError(qte);
                        result &= !qte;
                    }
                }
                else
                {
                    result &= ValidateDropDown(ddRole, 0);
                }

                result &= ValidateDropDown(ddTeam, 0);
                result &= ValidateDropDown(ddLenght, 0);
                result &= ValidateTextField(tfSalary);
                // The salary must parse as an integer within the league's coach salary limits. A
                // non-numeric value fails here even if the field is not blank.
                bool isNumeric = int.TryParse(tfSalary.Text, out int z);
                if (isNumeric == false || (isNumeric == true && z < League.MIN_COACH_SALARY) || (isNumeric == true && z > League.MAX_COACH_SALARY))
                {
                    result = false;
                    tfSalary.SetError(true);
                    tfSalary.SetErrorText("Salary must be between " + League.MIN_COACH_SALARY + " and " + League.MAX_COACH_SALARY);
                }
            }

            return result;
        }

        /// <summary>
        /// Text that is null, empty or only whitespace is an error. The control's error state is
        /// set either way, which clears an earlier error once the field is fixed.
        /// </summary>
        private bool ValidateTextField(TextField tf)
        {
            bool errorField = string.IsNullOrEmpty(tf.Text) || string.IsNullOrWhiteSpace(tf.Text);
            tf.SetError(errorField);
            return !errorField;
        }

        /// <summary>
        /// Index 0 is the "Select" entry in every list, so it means nothing was chosen.
        /// </summary>
        private bool ValidateDropDown(DropDown dd, int badIndex = 0)
        {
            bool errorDropDown = dd.SelectedIndex == badIndex;
            dd.SetError(errorDropDown);
            return !errorDropDown;
        }

        /// <summary>
        /// A free agent has no contract, so every contract control is hidden. Validate skips them
        /// and Create writes fixed values for them.
        /// </summary>
        private void SwFreeAgent_Toggled(object sender, ToggledEventArgs e)
        {
            stkFreeAgentHidden.IsVisible    = !swFreeAgent.IsToggled;
            tfSalary.IsVisible              = !swFreeAgent.IsToggled;
            ddLenght.IsVisible              = !swFreeAgent.IsToggled;
            ddRole.IsVisible                = !swFreeAgent.IsToggled;
            ddTeam.IsVisible                = !swFreeAgent.IsToggled;
        }

        /// <summary>
        /// Sets items, handler and title, builds the control, then selects index 0. That selection
        /// is why Constructor must run before any control is filled.
        /// </summary>
        private void BuildDropDown(List<string> list, Action<object> action, DropDown dropDown, string title)
        {
            dropDown.ItemsSource = list;
            dropDown.OnItemSelected = action;
            dropDown.Title = title;
            dropDown.Build();
            dropDown.SelectedIndex = 0;
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor         = Theme.ContentColor;
            sv.BackgroundColor              = Theme.ContentColor;
            stkInfo.BackgroundColor         = Theme.ItemColor;
            stkRoster.BackgroundColor       = Theme.ItemColor;
            stkContract.BackgroundColor     = Theme.ItemColor;
            lblFaceText.TextColor           = Color.Gray;
            lblImagePlus.TextColor          = Theme.LightTextColor;
            stkImagePlus.BackgroundColor    = Theme.DrawerSelectedColor;
        }

        public override void SetText()
        {
            // In edit mode the page title is the coach's full name.
            Title = CreateMode ? "Create a Coach" : Coach.FirstName + " " + Coach.LastName;
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
            return;
        }

        public override void SetGestures()
        {
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (sender, e) => { ImageClick(); };
            stkImageSelector.GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// Shows a popup with EDIT, DELETE and CANCEL. DELETE is removed when no face is shown,
        /// since there is nothing to delete. Each handler closes the popup; EDIT then opens the
        /// picker.
        /// </summary>
        private async void ImageClick()
        {
            List<CustomButton> buttons      = LayoutFactory.GetButtons(new List<string> { "EDIT", "DELETE", "CANCEL" }, new List<bool> { false, false, true });

            buttons[0].OnClick              = async () => { await PopupNavigation.Instance.PopAsync(); SelectImage(); };
            // DELETE only clears FacePath and the preview. The face file itself is deleted by
            // ManageFace when the coach is saved.
            buttons[1].OnClick              = async () => { FacePath = ""; face.Source = ""; face.IsVisible = false; stkImagePlus.IsVisible = true; await PopupNavigation.Instance.PopAsync(); };
            buttons[2].OnClick              = async () => { await PopupNavigation.Instance.PopAsync(); };

            if (stkImagePlus.IsVisible)         buttons.RemoveAt(1);

            await PopupNavigation.Instance.PushAsync(new Alert(null, "Face", "What would you like to do?", buttons));
        }

        public override void SetToolbar()
        {
        }

        /// <summary>
        /// Discards any picked image that was never saved. Create calls Save before popping the
        /// page, so a saved image has already been moved out of the pending file.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (File.Exists(League.ActiveRoster.GetFaces() + "pending.png"))
            {
                File.Delete(League.ActiveRoster.GetFaces() + "pending.png");
            }
        }

        /// <summary>
        /// On iOS the photo is picked here at most 150 pixels on a side and written to the pending
        /// file; ManageFace moves it when the coach is saved. On Android the platform service loads
        /// the image and the result arrives later through OnAndrdoidImagePickerResult.
        /// </summary>
        private async void SelectImage()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                await CrossMedia.Current.Initialize();
                Plugin.Media.Abstractions.MediaFile pictureSelected = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions() { MaxWidthHeight = 150, PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight });

                if (pictureSelected != null)
                {
                    Stream stream = pictureSelected.GetStream();
                    try
                    {
                        byte[] bytes;
                        using (var memoryStream = new MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            bytes = memoryStream.ToArray();
                        }

                        string newFilename = League.ActiveRoster.GetFaces() + "pending.png";
                        // FileMode.Create overwrites the pending file, so only the latest pick is
                        // kept.
                        using (var fs = new FileStream(newFilename, FileMode.Create))
                        {
                            fs.Write(bytes, 0, bytes.Length);
                        }

                        // Pointing FacePath at the pending file is what makes ManageFace move it
                        // into the coach's face file at save.
                        face.Source = FacePath = newFilename;

                        face.IsVisible = true;
                        stkImagePlus.IsVisible = false;
                    }
                    catch (Exception)
                    {
                        await PopupNavigation.Instance.PushAsync(new Notification("An error occured", NotificationType.Error), true);
                    }
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // The callback is registered on Controller before the platform call, so the result
                // can be handed back to this page.
                Controller.OnImagePickerResult = OnAndrdoidImagePickerResult;
                DependencyService.Get<LANTALIO.Control.IHLM>().LoadImage(2000);
            }
        }

        /// <summary>
        /// Stores the returned path as given. Because it is not the pending file, ManageFace keeps
        /// it as the coach's face path without moving it.
        /// </summary>
        private void OnAndrdoidImagePickerResult(string path)
        {
            FacePath = path;
            face.Source = FacePath;
            face.IsVisible = true;
            stkImagePlus.IsVisible = false;
        }
    }
}
