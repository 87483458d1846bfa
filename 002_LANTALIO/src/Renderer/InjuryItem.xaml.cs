/*
 * Shows one injured player as a themed card with the player's name, position, injury date, injury
 * type, recovery estimate and a progress bar for the time left. SetPlayer picks the injury with
 * the most time left as of League.Today and fills the labels and the bar from it, and Reset runs
 * SetPlayer again with the stored player. A tap on the frame, a long press on it and the
 * controller A button all push a PlayerCard for the stored player, so SetPlayer has to run before
 * any of them. Selection through IGameController shows as a change of the frame's border color.
 */
using System;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.View;
using HLMCore.Model;
using Hockey_Legacy_2.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InjuryItem : ContentView, IGameController
    {
        /// <summary>
        /// Null until SetPlayer stores a player.
        /// </summary>
        private Player Player { get; set; }
        public Action Refresh { get; set; }

        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;

                if (value)
                {
                    GCOnSelect();
                }
                else
                {
                    GCOnUnselect();
                }
            }
        }

        /// <summary>
        /// Only visible items can be selected, and any value assigned here is ignored.
        /// </summary>
        public bool GCIsSelectable
        {
            get
            {
                return IsVisible;
            }
            set
            {
            }
        }

        /// <summary>
        /// Theme colors and sizes are copied once here, so the item does not pick up later theme
        /// changes on its own.
        /// </summary>
        public InjuryItem()
        {
            InitializeComponent();
            SetGesture();
            lblPlayerName.FontSize = Controller.Theme.GiganticTextSize;
            lblDescription.FontSize = Controller.Theme.TextSize;
            frame.BackgroundColor = Controller.Theme.ItemColor;
            frame.BorderColor = Controller.Theme.SeparatorColor;
            lblPlayerName.TextColor = Controller.Theme.MainTextColor;
            lblDescription.TextColor = Controller.Theme.LightTextColor;
        }

        public void SetPlayer(Player player)
        {
            var team = player.GetTeam();
            SetPlayer(player, team);
        }

        public void SetPlayer(Player player, Team team)
        {
            Player = player;
            // The player must have at least one injury, because First throws on an empty sequence.
            // When there are several injuries, the one with the largest remaining time is shown.
            Injury injury = player.Injuries.OrderByDescending(x => x.GetTimeLeft(League.Today.Date)).First();
            countryImage.SetPlayer(player, team);
            lblPlayerName.Text = player.FirstName + " " + player.LastName;
            lblDescription.Text = player.GetPositionString() + " | " +
                                  injury.Date.ToString("yy/MM/dd") + " | " + 
                                  Conv.ToSpaceCapital(injury.InjuryType.ToString(), false) + " | " + 
                                  injury.GetRecoveryTimeShortString() + " recovery";
            int progress = injury.GetTimeLeft(League.Today.Date);
            // The percentage is the time left over the full recovery. For example, 6 days left of
            // a 20-day recovery gives 6/20*100 = 30, and the end text reads 6/20.
            percentBar.SetProgress(Convert.ToInt16((float)progress / (float)injury.Recovery * 100f));
            percentBar.InsideColor = Controller.GetPrimaryColor(team);
            percentBar.EndText = progress.ToString() + "/" + injury.Recovery.ToString();
        }

        public void SetTeam(Team team)
        {
            // Shows the team's medium logo on the team's primary color in the same image view that
            // SetPlayer fills.
            countryImage.BackgroundColor = Controller.GetPrimaryColor(team);
            countryImage.Source = Controller.GetTeamLogo(team, LANTALIO.Enumerable.ImageSize.Medium, false);
            countryImage.ClearColor();
        }

        public void SetPercent(int percent)
        {
            percentBar.SetProgress(percent);
        }

        private void SetGesture()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender3, e3) =>
            {
                Controller.Push(new PlayerCard(Player, true), true);
            };

            frame.GestureRecognizers.Add(tapGestureRecognizer);
            LayoutFactory.SetLongPress(frame, LongPress);
        }

        private void LongPress()
        {
            Controller.Push(new PlayerCard(Player, true), true);
        }

        public void GCButtonA()
        {
            Controller.Push(new PlayerCard(Player, true), true);
        }

        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Controller.Theme.SeparatorColor;
        }

        public void Reset()
        {
            // The team is looked up again from the player, so a team passed earlier to the
            // two-argument overload is not reused.
            SetPlayer(Player);
        }
    }
}
