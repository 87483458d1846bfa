/*
 * A popup that copies the chosen parts of one roster into Target. It lists every other roster as a
 * selectable row, then eight part switches each paired with a Target merge call, then MERGE and
 * CANCEL, each as one game-controller row in that order. Selecting a roster sets Source and
 * highlights only that roster's row. Merge checks that a source is chosen and at least one part is
 * ticked, then runs every ticked merge in list order. It reloads the league when Target is active,
 * closes all popups and reports the result. Button A and the pad are forwarded to the
 * GameControllerArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Merges parts of another roster pack into the given one: pick the pack to copy from, tick the
    /// parts, MERGE. Each part copied replaces that part of the target (Roster.Merge*).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RosterMerge : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        private Roster Target { get; set; }
        private Roster Source { get; set; }
        /// <summary>
        /// Each row is paired with its roster so that select can highlight the row by comparing
        /// rosters.
        /// </summary>
        private List<Tuple<GenericGameController, Roster>> RosterRows { get; set; }
        /// <summary>
        /// Each switch is paired with its merge call, and the switch's IsToggled is read only when
        /// MERGE is pressed.
        /// </summary>
        private List<Tuple<Switch, Func<Roster, bool>>> Parts { get; set; }

        public RosterMerge(Roster target)
        {
            InitializeComponent();

            Target = target;
            RosterRows = new List<Tuple<GenericGameController, Roster>>();
            Parts = new List<Tuple<Switch, Func<Roster, bool>>>();
            GameControllerArray = new GameControllerArray();
            GameControllerArray.ScrollView = scroll;

            // The width is the smaller of 450 and the screen width times the notification ratio. A
            // product of 320 stays 320, and a product of 640 is capped at 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            // The scroll area takes half the app height.
            scroll.HeightRequest = Controller.App.GetHeight() * 0.5;
            header.BackgroundColor = Controller.Theme.HLMRed;
            lblTitle.TextColor = Color.White;
            lblDescription.TextColor = Color.White;
            lblDescription.Text = "The parts copied replace those of " + target.Name;
            lblFrom.TextColor = Controller.Theme.MainTextColor;
            lblParts.TextColor = Controller.Theme.MainTextColor;

            // Rosters are compared by RootPath, so the target is excluded even when it is a
            // different Roster instance.
            foreach (var roster in Controller.Rosters.Where(x => x.RootPath != target.RootPath))
            {
                AddRoster(roster);
            }
            // With no other roster only a label is added. No controller rows exist for rosters, so
            // the first part switch becomes row 0.
            if (RosterRows.Count == 0)
            {
                stkRosters.Children.Add(new Label { Text = "No other roster", FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor });
            }

            // Each lambda calls Target when MERGE runs and returns whether that part succeeded.
            AddPart("Teams, logos, jerseys and retired numbers", x => Target.MergeTeam(x));
            AddPart("Custom players", x => Target.MergeCustomPlayers(x));
            AddPart("Custom draft picks", x => Target.MergeCustomDraftPicks(x));
            AddPart("Leagues", x => Target.MergeLeague(x));
            AddPart("Coaches", x => Target.MergeCoaches(x));
            AddPart("Stats", x => Target.MergeStats(x));
            AddPart("Name pack", x => Target.MergeNamepack(x));
            AddPart("Faces", x => Target.MergeFacepack(x));

            btnMerge.BackgroundColor = Controller.Theme.HLMRed;
            btnMerge.TextColor = Color.White;
            btnMerge.OnClick = Merge;
            btnCancel.BackgroundColor = Color.Transparent;
            btnCancel.TextColor = Controller.Theme.HLMRed;
            btnCancel.OnClick = async () => await PopupNavigation.Instance.PopAsync();

            GameControllerArray.AddRow(new List<IGameController> { btnMerge });
            GameControllerArray.AddRow(new List<IGameController> { btnCancel });
            GameControllerArray.SetActive(0, 0);
        }

        private void AddRoster(Roster roster)
        {
            var label = new Label { Text = roster.Name, FontSize = Controller.Theme.BigTextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center };
            GenericGameController row = null;
            Action select = () =>
            {
                Source = roster;
                foreach (var r in RosterRows)
                {
                    // Only the chosen row gets the selected colour, and every other row is
                    // cleared. The check compares references.
                    r.Item1.BackgroundColor = r.Item2 == roster ? Controller.Theme.DrawerSelectedColor : Color.Transparent;
                }
            };
            // Focus bolds the label, button A runs select, and no callback is given for the last
            // slot.
            row = new GenericGameController(new StackLayout { Padding = new Thickness(10, 10), Children = { label } },
                () => label.FontAttributes = FontAttributes.Bold,
                () => label.FontAttributes = FontAttributes.None,
                select, null);
            // A tap does the same as button A.
            LayoutFactory.SetPress(row, select);
            stkRosters.Children.Add(row);
            RosterRows.Add(Tuple.Create(row, roster));
            GameControllerArray.AddRow(new List<IGameController> { row });
        }

        private void AddPart(string text, Func<Roster, bool> merge)
        {
            var label = new Label { Text = text, FontSize = Controller.Theme.TextSize, TextColor = Controller.Theme.MainTextColor, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            var toggle = new Switch { IsToggled = false, OnColor = Controller.Theme.HLMRed };
            // Button A flips the switch, so parts can be ticked without touch.
            var row = new GenericGameController(new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 5), Children = { label, toggle } },
                () => label.FontAttributes = FontAttributes.Bold,
                () => label.FontAttributes = FontAttributes.None,
                () => toggle.IsToggled = !toggle.IsToggled, null);
            stkParts.Children.Add(row);
            Parts.Add(Tuple.Create(toggle, merge));
            GameControllerArray.AddRow(new List<IGameController> { row });
        }

        /// <summary>
        /// Copies the ticked parts, then reloads the league when the target is the active roster.
        /// </summary>
        private async void Merge()
        {
            // Nothing is changed, and the popup stays open, when no source roster is chosen.
            if (Source == null)
            {
                Controller.Notification("Select a roster to merge from", NotificationType.Error);
                return;
            }
            // Collects the switches that are ticked at the moment MERGE is pressed.
            var chosen = Parts.Where(x => x.Item1.IsToggled).ToList();
            if (chosen.Count == 0)
            {
                Controller.Notification("Select what to merge", NotificationType.Error);
                return;
            }

            bool success = true;
            foreach (var part in chosen)
            {
                // &= does not short-circuit, so every ticked part runs even after one fails.
                // Results of true, false and true give false.
                success &= part.Item2(Source);
            }

            // Reloads the active roster so the league reflects the merged files; an inactive
            // target is left alone.
            if (Target.Active)
            {
                League.SetActiveRoster(Target);
            }

            // Closes this popup along with any popups beneath it.
            await PopupNavigation.Instance.PopAllAsync();
            Controller.Notification(success ? "Roster merged" : "Merge failed", success ? NotificationType.Success : NotificationType.Error);
        }

        public void ButtonA()
        {
            // When Get returns null, the press does nothing.
            GameControllerArray.Get()?.GCButtonA();
        }

        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        /// <summary>
        /// Pad codes: 0 left, 1 up, 2 right, 3 down; any other value is ignored.
        /// </summary>
        public void Pad(int position)
        {
            switch (position)
            {
                case 0:
                    GameControllerArray.Left();
                    break;
                case 1:
                    GameControllerArray.Up();
                    break;
                case 2:
                    GameControllerArray.Right();
                    break;
                case 3:
                    GameControllerArray.Down();
                    break;
            }
        }
    }
}
