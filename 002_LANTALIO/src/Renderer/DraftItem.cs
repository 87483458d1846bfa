using LANTALIO.Control;
using LANTALIO.Enumerable;
using Xamarin.Forms;
using Pick = Hockey_Legacy_2.Model.Pick;
using Player = Hockey_Legacy_2.Model.Player;
using Team = Hockey_Legacy_2.Model.Team;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// One slot of the draft page's pick strip: a pick of the user's team (entry draft), a club
    /// to take a player from (expansion draft) or a numbered fantasy draft slot, with the player
    /// chosen for it. Not the core's HLMCore.Model.DraftItem.
    /// </summary>
    public class DraftItem : ContentView
    {
        public Pick Pick { get; set; }
        public Player Rookie { get; set; }
        Team UserTeam { get; set; }
        Team Team { get; set; }
        int Index { get; set; }

        Frame frame;
        Label lblTitle;
        Image image;
        Label lblPlayer;
        Label lblInfo;

        /// <summary>
        /// Expansion draft: the slot of club team.
        /// </summary>
        public DraftItem(Team userTeam, Team team)
        {
            UserTeam = userTeam;
            Team = team;
            Render();
            Build();
        }

        /// <summary>
        /// Fantasy draft: the user's index-th selection.
        /// </summary>
        public DraftItem(Team userTeam, int index)
        {
            UserTeam = userTeam;
            Index = index;
            Render();
            Build();
        }

        /// <summary>
        /// Entry draft: one of the user's picks.
        /// </summary>
        public DraftItem(Team userTeam, Pick pick)
        {
            UserTeam = userTeam;
            Pick = pick;
            Render();
            Build();
        }

        void Render()
        {
            lblTitle = new Label { FontSize = Controller.Theme.SmallTextSize, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, TextColor = Controller.Theme.MainTextColor };
            image = new Image { HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.Center, IsVisible = false };
            lblPlayer = new Label { FontSize = Controller.Theme.SmallTextSize, HorizontalTextAlignment = TextAlignment.Center, TextColor = Controller.Theme.MainTextColor, LineBreakMode = LineBreakMode.TailTruncation };
            lblInfo = new Label { FontSize = Controller.Theme.VerySmallTextSize, HorizontalTextAlignment = TextAlignment.Center, TextColor = Controller.Theme.LightTextColor };

            var stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2 };
            stack.Children.Add(lblTitle);
            stack.Children.Add(image);
            stack.Children.Add(lblPlayer);
            stack.Children.Add(lblInfo);

            frame = new Frame
            {
                Padding = 5,
                Margin = 3,
                WidthRequest = 100,
                HasShadow = false,
                CornerRadius = 5,
                BackgroundColor = Controller.Theme.ItemColor,
                BorderColor = Controller.Theme.SeparatorColor,
                Content = stack,
            };
            Content = frame;
        }

        /// <summary>
        /// Draws the slot. mode is the state passed on to Update (0 entry draft, 1 expansion,
        /// 2 fantasy).
        /// </summary>
        public void Build(int mode = 0)
        {
            if (Pick != null)
            {
                lblTitle.Text = "R" + Pick.Round + " #" + Pick.Total;
                var original = Hockey_Legacy_2.Model.League.GetTeam(Pick.Original);
                SetImage(original != null ? Controller.GetTeamLogo(original, ImageSize.Small, false) : null);
            }
            else if (Team != null)
            {
                lblTitle.Text = Team.City;
                SetImage(Controller.GetTeamLogo(Team, ImageSize.Small, false));
            }
            else
            {
                lblTitle.Text = "#" + Index;
                SetImage(UserTeam != null ? Controller.GetTeamLogo(UserTeam, ImageSize.Small, false) : null);
            }
            Update(Rookie, mode);
        }

        void SetImage(string source)
        {
            image.Source = source;
            image.IsVisible = !string.IsNullOrEmpty(source);
        }

        /// <summary>
        /// Shows the player chosen for the slot; null empties it. A filled slot is highlighted
        /// while the choice can still change (state 1, expansion).
        /// </summary>
        public void Update(Player player, int state)
        {
            Rookie = player;
            if (player == null)
            {
                lblPlayer.Text = "-";
                lblInfo.Text = "";
                frame.BorderColor = Controller.Theme.SeparatorColor;
            }
            else
            {
                lblPlayer.Text = player.ShortFirstName + player.LastName;
                lblInfo.Text = player.GetPositionString() + " | " + player.Overall;
                frame.BorderColor = state == 1 ? Controller.Theme.MainTextColor : Controller.Theme.SeparatorColor;
            }
        }
    }
}
