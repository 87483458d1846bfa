/*
 * Shows a popup where the user sets, for the players of two teams, what fraction of each
 * contract's salary the team keeps paying. The constructor drops players without a valid contract,
 * then drops every player of a team that cannot retain and any player whose contract cannot be
 * retained again, listing each reason as a red error line. Each remaining player gets a row with
 * minus and plus buttons that move the retention in 5% steps between 0% and 50%. Every change is
 * checked against the contract-count and salary limits, and both teams' cap labels are
 * recalculated. The two retention lists are changed in place and handed to the close callback.
 */
using Firebase.Auth;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalaryRetention : PopupPage, IGameControllerArray
    {
        /// <summary>
        /// Retention fractions, read by index in step with PlayerTop. This is the same list object
        /// the caller passed in, so edits made here show in the caller's list.
        /// </summary>
        List<float> RetainTop { get; set; }
        List<float> RetainBottom { get; set; }
        List<Player> PlayerTop { get; set; }
        List<Player> PlayerBottom { get; set; }
        Team TeamTop { get; set; }
        Team TeamBottom { get; set; }
        /// <summary>
        /// Called with both retention lists when Close is clicked, just before the popup is
        /// removed.
        /// </summary>
        Action<List<float>, List<float>> OnClose { get; set; }
        /// <summary>
        /// Created in SetGameController. It holds one row of minus and plus for each player, then a
        /// final row holding Close.
        /// </summary>
        public GameControllerArray GameControllerArray { get; set; }

        public SalaryRetention(Team teamTop, Team teamBottom, List<Player> playerTop, List<Player> playerBottom, List<float> retentionTop, List<float> retentionBottom,
           Action<List<float>, List<float>> onClose)
        {
            InitializeComponent();
            OnClose = onClose;
            TeamTop = teamTop;
            TeamBottom = teamBottom;

            // ToList builds new lists, so the removals below never touch the caller's player
            // lists.
            PlayerTop = playerTop.Where(x => x.HasValidContract()).ToList();
            PlayerBottom = playerBottom.Where(x => x.HasValidContract()).ToList();
            // A team that cannot retain at all keeps no rows. Its "nobody" label is then shown
            // further down.
            if (!TeamTop.CanRetain())
            {
                PlayerTop.Clear();
                AddError(TeamTop.City + " is already retaining 3 contracts");
            }
            if (!teamBottom.CanRetain())
            {
                PlayerBottom.Clear();
                AddError(TeamBottom.City + " is already retaining 3 contracts");
            }

            // The ToList snapshot is required, because removing from PlayerTop while a Where over
            // it is still being enumerated would throw InvalidOperationException.
            foreach (var item in PlayerTop.Where(x => !x.Contract.CanBeRetain()).ToList())
            {
                AddError(item.ShortFirstName + item.LastName + " isn't eligible for retention, because he's already retained twice");
                PlayerTop.Remove(item);
            }
            foreach (var item in PlayerBottom.Where(x => !x.Contract.CanBeRetain()).ToList())
            {
                AddError(item.ShortFirstName + item.LastName + " isn't eligible for retention, because he's already retained twice");
                PlayerBottom.Remove(item);
            }

            // The width is a fraction of the screen width, capped at 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            Title.TextColor = Controller.Theme.MainTextColor;
            Close.TextColor = Controller.PrimaryColorFromBackground(League.UserTeam, frame.BackgroundColor);

            lblHome.BackgroundColor = Controller.GetPrimaryColor(teamTop);
            lblAway.BackgroundColor = Controller.GetPrimaryColor(teamBottom);
            lblNobodyHome.BackgroundColor = Controller.Theme.ItemColor;
            lblNobodyAway.BackgroundColor = Controller.Theme.ItemColor;
            lblNobodyHome.TextColor = Controller.Theme.MainTextColor;
            lblNobodyAway.TextColor = Controller.Theme.MainTextColor;
            lblNobodyAway.IsVisible = PlayerBottom.Count == 0;
            lblNobodyHome.IsVisible = PlayerTop.Count == 0;
            RetainTop = retentionTop;
            RetainBottom = retentionBottom;

            // The arguments are swapped for the second call, so each team's estimate takes the
            // other side's players and retentions first and its own second.
            SetCap(lblHome, teamTop, PlayerTop, PlayerBottom, RetainTop, RetainBottom);
            SetCap(lblAway, teamBottom, PlayerBottom, PlayerTop, RetainBottom, RetainTop);
            // This must run before SetListPlayer, which adds rows to GameControllerArray.
            SetGameController();

            SetListPlayer(stkHome, PlayerTop, teamTop, RetainTop);
            SetListPlayer(stkAway, PlayerBottom, teamBottom, RetainBottom);

            // Close is added after all player rows. SetActive(0, 0) therefore selects the first
            // player's minus button, or Close when neither team has players.
            GameControllerArray.AddRow(new List<IGameController>() { Close });

            GameControllerArray.SetActive(0, 0);

            // These texts are fixed here. Their labels are only shown or hidden later by
            // Show15PercentError and Show3ContractError.
            lblError15PercentBottom.Text = TeamBottom.City + " would be retaining more than 15% of the salary cap";
            lblError15PercentTop.Text = TeamTop.City + " would be retaining more than 15% of the salary cap";
            lblError3RetentionTop.Text = TeamTop.City + " would be retaining more than 3 contracts";
            lblError3RetentionBottom.Text = TeamBottom.City + " would be retaining more than 3 contracts";



            Close.OnClick = () =>
            {
                OnClose(RetainTop, RetainBottom);
                PopupNavigation.Instance.PopAsync();
            };

        }
        /// <summary>
        /// Shows the team's remaining room under League.SalaryCap, after the projected cap from the
        /// roster estimate that uses both sides' players and retentions. For example, with a cap of
        /// 80,000,000 and a projection of 76,500,000, the label reads "City" followed by 3,500,000
        /// formatted by Conv.
        /// </summary>
        private void SetCap(Label lbl, Team team, List<Player> teamPlayer, List<Player> otherTeamPlayer, List<float> retain, List<float> retainOther)
        {
            int sum = League.SalaryCap - team.GetProjectedSalaryCap(team.LineUp.RosterSalaryEstimation(otherTeamPlayer, teamPlayer, retainOther, retain));
            lbl.Text = team.City + " " + Conv.ToString(sum);
        }
        private void SetListPlayer(StackLayout layout, List<Player> players, Team team, List<float> retain)
        {
           // i only reads the starting values. The click handlers use IndexOf instead, because i
           // is declared outside the loop and a captured i would hold its final value by the time
           // of any click.
           int i = 0;
            foreach (var p in players)
            {
                StackLayout stk = new StackLayout();
                stk.Orientation = StackOrientation.Horizontal;
                Label name = new Label();
                name.TextColor = Controller.Theme.LightTextColor;
                name.FontSize = 13;
                // Shows the length and the salary still owed after retention. For example, a
                // salary of 4,000,000 with a retention of 0.25 is shown as 3,000,000.
                name.Text = p.ShortFirstName + p.LastName + " " + p.Contract.Lenght.ToString() + "x" + Conv.ToString(Convert.ToInt32(p.Contract.Salary * (1 - retain[i])));
                name.HorizontalOptions = LayoutOptions.FillAndExpand;
                name.VerticalTextAlignment = TextAlignment.Center;

                CustomButton minus = new CustomButton();
                minus.Text = "-";
                minus.BackgroundColor = Controller.GetPrimaryColor(team);
                minus.TextColor = Color.White;
                minus.HorizontalOptions = LayoutOptions.End;
                minus.VerticalOptions = LayoutOptions.Center;
                minus.BuildSmall();
                minus.WidthRequest = 25;

                Label percent = new Label();
                percent.TextColor = Controller.Theme.LightTextColor;
                percent.FontSize = 15;
                // A retention of 0.25 is shown as "25%". Convert rounds, which hides float drift
                // from repeated 0.05 steps.
                percent.Text = Convert.ToInt16(retain[i] * 100).ToString() + "%";
                percent.VerticalTextAlignment = TextAlignment.Center;
                percent.HorizontalOptions = LayoutOptions.End;

                CustomButton plus = new CustomButton();
                plus.Text = "+";
                plus.BackgroundColor = Controller.GetPrimaryColor(team);
                plus.TextColor = Color.White;
                plus.HorizontalOptions = LayoutOptions.Fill;
                plus.VerticalOptions = LayoutOptions.Center;
                plus.BuildSmall();
                plus.WidthRequest = 25;



                stk.Children.Add(name);
                stk.Children.Add(minus);
                stk.Children.Add(percent);
                stk.Children.Add(plus);
                layout.Children.Add(stk);

                // Sets the starting button state: plus is off at 50% and minus is off at 0%.
                if (!CanPlus(retain[i]))
                    plus.Disable(false);
                if (!CanMinus(retain[i]))
                    minus.Disable(false);

                plus.OnClick = () =>
                {
                    Player player = p;
                    int position = players.IndexOf(player);
                    // The value is raised first and then checked. Each failing branch below steps
                    // it back down by one 5% step.
                    retain[position] = UpdatePercent(retain[position], true);

                    if (!CanPlus(retain[position]))
                        plus.Disable(false);

                    if (CanMinus(retain[position]))
                        minus.Enable();


                    // Adds the team's contracts already retained to the nonzero entries in this
                    // list, which includes the one just raised. For example, 2 existing plus 2
                    // nonzero here gives 4, so the change is reverted.
                    if (team.RetainCount() + retain.Count(x=>x!=0)<=3)
                    {
                    // GetRetainSum with false totals the retained dollars for this team's listed
                    // players. When the team rejects that total, the 15%-of-cap message is shown.
                    if (team.CanRetain(GetRetainSum(players, retain, false)))
                    {
                        percent.Text = Convert.ToInt16(retain[position] * 100).ToString() + "%";
                        name.Text = player.ShortFirstName + player.LastName + " " + player.Contract.Lenght.ToString() + "x" + Conv.ToString(Convert.ToInt32(player.Contract.Salary * (1 - retain[position])));
                        SetCap(lblHome, TeamTop, PlayerTop, PlayerBottom, RetainTop, RetainBottom);
                        SetCap(lblAway, TeamBottom, PlayerBottom, PlayerTop, RetainBottom, RetainTop);
                    }
                    else
                    {
                        // Plus stays disabled, since any further step would raise the retained
                        // total again.
                        retain[position] = UpdatePercent(retain[position], false);
                        plus.Disable(false);
                        Show15PercentError(team, true);
                    }
                    }
                    else
                    {
                        // Only the value is reverted. The percent and name labels were not
                        // updated, so they still show the previous value.
                        retain[position] = UpdatePercent(retain[position], false);
                        Show3ContractError(team, true);
                    }
                };

                minus.OnClick = () =>
                {
                    Player player = p;
                    int position = players.IndexOf(player);
                    // Lowering can only reduce both the count and the retained total. The checks
                    // below therefore only hide errors.
                    retain[position] = UpdatePercent(retain[position], false);

                    if (CanPlus(retain[position]))
                        plus.Enable();

                    if (!CanMinus(retain[position]))
                        minus.Disable(false);

                    // A total of 2 or less after lowering leaves room for a third retained
                    // contract, so the 3-contract message is hidden.
                    if (team.RetainCount() + retain.Count(x => x != 0) <= 2)
                    {
                        Show3ContractError(team, false);
                    }
                    
                    // The labels and both cap displays are refreshed only when the retained total
                    // is within the team's limit.
                    if (team.CanRetain(GetRetainSum(players, retain, false)))
                    {
                        Show15PercentError(team, false);
                        percent.Text = Convert.ToInt16(retain[position] * 100).ToString() + "%";
                        name.Text = player.ShortFirstName + player.LastName + " " + player.Contract.Lenght.ToString() + "x" + Conv.ToString(Convert.ToInt32(player.Contract.Salary * (1 - retain[position])));
                        SetCap(lblHome, TeamTop, PlayerTop, PlayerBottom, RetainTop, RetainBottom);
                        SetCap(lblAway, TeamBottom, PlayerBottom, PlayerTop, RetainBottom, RetainTop);
                    }
                };

                // Adds one controller row per player, with minus before plus, matching their order
                // on screen.
                GameControllerArray.AddRow(new List<IGameController>() { minus, plus });
                i++;
            }
        }
        /// <summary>
        /// Moves the fraction by 0.05 and clamps it to the range 0 to 0.50. For example, 0.48 plus
        /// a step gives 0.50, and 0.03 minus a step gives 0.
        /// </summary>
        private float UpdatePercent(float percent, bool plus)
        {
            if (plus)
                return Math.Min(0.50f, percent + 0.05f);
            return Math.Max(0, percent - 0.05f);
        }
        private bool CanPlus(float percent)
        {
            return percent < 0.50f;
        }
        private bool CanMinus(float percent)
        {
            return percent > 0;
        }
        /// <summary>
        /// With minusOne set to true, sums what each player is still paid, salary × (1 − r). With
        /// false, sums the retained part, salary × r. For example, salaries of 2,000,000 and
        /// 1,000,000 at 0.5 and 0.1 give 1,100,000 with false. Each term is rounded by
        /// Convert.ToInt32, and retain must have at least as many entries as players.
        /// </summary>
        private int GetRetainSum(List<Player> players, List<float> retain, bool minusOne)
        {
            int i = 0;
            int sum = 0;
            foreach (var item in players)
            {
                if (minusOne)
                    sum += Convert.ToInt32(item.Contract.Salary * (1 - retain[i]));
                else
                    sum += Convert.ToInt32(item.Contract.Salary * retain[i]);
                i++;
            }
            return sum;
        }
        /// <summary>
        /// Appends a bold red line to stkError. It is used only for reasons found while building
        /// the popup.
        /// </summary>
        private void AddError(string text)
        {
            Label name = new Label();
            name.TextColor = Controller.Theme.LightTextColor;
            name.FontSize = 10;
            name.Text = text;
            name.TextColor = Color.Red;
            name.FontAttributes = FontAttributes.Bold;
            name.HorizontalOptions = LayoutOptions.StartAndExpand;
            name.VerticalTextAlignment = TextAlignment.Center;
            stkError.Children.Add(name);
        }
        /// <summary>
        /// Matches the team to the top side by ID. Any other team updates the bottom label.
        /// </summary>
        private void Show15PercentError(Team team, bool show)
        {
            if (team.ID == TeamTop.ID)
                lblError15PercentTop.IsVisible = show;
            else
                lblError15PercentBottom.IsVisible = show;
        }
        private void Show3ContractError(Team team, bool show)
        {
            if (team.ID == TeamTop.ID)
                lblError3RetentionTop.IsVisible = show;
            else
                lblError3RetentionBottom.IsVisible = show;
        }
        #region GameController
        private void SetGameController()
        {
            GameControllerArray = new GameControllerArray();
        }
        /// <summary>
        /// Fires the A action of the control that is currently active in the grid.
        /// </summary>
        public void ButtonA()
        {
            GameControllerArray.Get().GCButtonA();
        }
        public void ButtonX()
        {
        }
        public void LeftJoyStick(float x, float y)
        {
        }

        /// <summary>
        /// Maps pad positions 0 to 3 to left, up, right and down moves in the controller grid.
        /// Other values are ignored.
        /// </summary>
        public void Pad(int position)
        {
            if (position == 0)
                GameControllerArray.Left();
            else if (position == 1)
                GameControllerArray.Up();
            else if (position == 2)
                GameControllerArray.Right();
            else if (position == 3)
                GameControllerArray.Down();
        }
        #endregion
    }
}
