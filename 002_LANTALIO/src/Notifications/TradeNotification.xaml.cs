/*
 * Shows AI trade offers one at a time in a popup, with accept, edit and decline buttons whose
 * actions the callers set. The constructor themes the frame and buttons from the user's team and
 * builds the controller rows. It then shows the first offer and focuses Accept. Show is the only
 * place that switches offers: it keeps Index and TradeOffer in step and rebuilds the header and
 * both asset columns through Fill. PREVIOUS and NEXT just call Show with the neighbouring index,
 * and the pad and button A reach the buttons through the shared GameControllerArray.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// Trade offer(s) from AI teams: what each side gives, with accept, edit and decline. With
    /// several offers, PREVIOUS and NEXT browse them and TradeOffer is the one shown. The callers
    /// give the three buttons their actions.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeNotification : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        public TradeOffer2 TradeOffer { get; set; }

        private List<TradeOffer2> Offers { get; set; }
        private int Index { get; set; }

        /// <summary>
        /// Wraps the single offer in a one-item list, so the browse row and the counter stay
        /// hidden.
        /// </summary>
        public TradeNotification(TradeOffer2 offer) : this(new List<TradeOffer2> { offer })
        {
        }

        public TradeNotification(List<TradeOffer2> offers)
        {
            InitializeComponent();

            // Show takes the modulo of this list's count, so the list needs at least one offer
            // before Show(0) below runs.
            Offers = offers;

            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;
            scroll.HeightRequest = Controller.App.GetHeight() * 0.45;
            lblGive.TextColor = Controller.Theme.MainTextColor;
            lblReceive.TextColor = Controller.Theme.MainTextColor;

            Color primary = Controller.GetPrimaryColor(League.UserTeam);
            Accept.BackgroundColor = primary;
            Accept.TextColor = Controller.GetTextColor(primary);
            Edit.BackgroundColor = primary;
            Edit.TextColor = Controller.GetTextColor(primary);
            Decline.BackgroundColor = Color.Transparent;
            // Text-only buttons on the item background take the team colour chosen to contrast
            // with it; Previous and Next reuse that colour.
            Decline.TextColor = Controller.PrimaryColorFromBackground(League.UserTeam, Controller.Theme.ItemColor);
            Previous.BackgroundColor = Color.Transparent;
            Previous.TextColor = Decline.TextColor;
            Next.BackgroundColor = Color.Transparent;
            Next.TextColor = Decline.TextColor;

            // The handlers read Index when clicked, so they always step from the offer currently
            // shown.
            Previous.OnClick = () => Show(Index - 1);
            Next.OnClick = () => Show(Index + 1);
            stkBrowse.IsVisible = Offers.Count > 1;

            GameControllerArray = new GameControllerArray();
            // The PREVIOUS/NEXT row is added only when stkBrowse is visible; with one offer the
            // pad moves straight through Accept, Edit and Decline.
            if (Offers.Count > 1)
            {
                GameControllerArray.AddRow(new List<IGameController> { Previous, Next });
            }
            GameControllerArray.AddRow(new List<IGameController> { Accept });
            GameControllerArray.AddRow(new List<IGameController> { Edit });
            GameControllerArray.AddRow(new List<IGameController> { Decline });

            Show(0);
            GameControllerArray.SetActive(Accept);
        }

        /// <summary>
        /// Shows the offer at the index, wrapping around at both ends.
        /// </summary>
        private void Show(int index)
        {
            // Adding Count before the modulo keeps a step below zero in range: with 3 offers,
            // Show(-1) gives (-1+3)%3 = 2 and Show(3) gives 6%3 = 0.
            Index = (index + Offers.Count) % Offers.Count;
            TradeOffer = Offers[Index];

            // Two is the other team in the offer; its primary colour paints the header, and the
            // title, team name and counter take a text colour readable on it.
            Team other = TradeOffer.Two;
            header.BackgroundColor = Controller.GetPrimaryColor(other);
            lblTitle.TextColor = Controller.GetTextColor(header.BackgroundColor);
            lblTeam.TextColor = lblTitle.TextColor;
            lblCount.TextColor = lblTitle.TextColor;
            logo.Source = Controller.GetTeamLogo(other, ImageSize.Medium);
            lblTeam.Text = other.CityName;
            // For the second of three offers this reads 2/3; with a single offer it is blank.
            lblCount.Text = Offers.Count > 1 ? (Index + 1) + "/" + Offers.Count : "";

            lblGive.Text = TradeOffer.One.CityName + " give";
            lblReceive.Text = other.CityName + " give";
            Fill(stkGive, TradeOffer.PlayerOne, TradeOffer.PickOne, TradeOffer.RetentionOne);
            Fill(stkReceive, TradeOffer.PlayerTwo, TradeOffer.PickTwo, TradeOffer.RetentionTwo);
        }

        /// <summary>
        /// Rebuilds one side's column as a card per player followed by a card per pick. Retention
        /// is matched to players by index and may be null or shorter than the player list; only a
        /// positive entry adds a retention line to that player's card.
        /// </summary>
        private void Fill(StackLayout stack, List<Player> players, List<Pick> picks, List<float> retention)
        {
            stack.Children.Clear();
            for (int i = 0; i < players.Count; i++)
            {
                var card = new TradeCard();
                card.SetPlayer(players[i]);
                if (retention != null && i < retention.Count && retention[i] > 0)
                {
                    card.SetRetention(retention[i]);
                }
                stack.Children.Add(card);
            }
            foreach (var pick in picks)
            {
                var card = new TradeCard();
                card.SetPlayer(pick);
                stack.Children.Add(card);
            }
        }

        /// <summary>
        /// Callers set the button actions through these getters.
        /// </summary>
        public CustomButton GetAccept()
        {
            return Accept;
        }

        public CustomButton GetDecline()
        {
            return Decline;
        }

        public CustomButton GetEdit()
        {
            return Edit;
        }

        /// <summary>
        /// For offers the user can only look at or take to the trade page.
        /// </summary>
        public void HideAccept()
        {
            // Focus moves to Edit because the constructor had focused the now hidden Accept.
            Accept.IsVisible = false;
            GameControllerArray.SetActive(Edit);
        }

        public void SetDismissable(bool dismissable)
        {
            CloseWhenBackgroundIsClicked = dismissable;
        }

        public void ButtonA()
        {
            // If Get() returns null, button A does nothing.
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
