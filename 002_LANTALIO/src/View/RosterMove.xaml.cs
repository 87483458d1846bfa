/*
 * Runs a screen for staging a roster move: eight lineup cards hold up to four players in the
 * CallUp array and four in the SendDown array, and a confirm button applies the move. Tapping a
 * card records its identifier in TouchedIndex and pushes RosterMoveList. The list then calls
 * Listener with the chosen player, which updates a card and an array slot. SetInfo then recomputes
 * the projected salary and the position counts shown in the labels. The arrays, the cards' Player
 * values and TouchedIndex are shared state that Listener, LongPress and OnConfirmClick must keep
 * in step.
 */
using System;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Lists;
using System.Collections.Generic;
using System.Linq;
using Alert = LANTALIO.Notifications.Alert;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RosterMove : HLMPage
    {
        /// <summary>
        /// Fixed four-slot arrays in which a null entry marks an empty slot; every reader filters
        /// or checks for null.
        /// </summary>
        Player[] CallUp { get; set; }
        Player[] SendDown { get; set; }

        RosterMoveList RosterMoveList { get; set; }

        /// <summary>
        /// Card order matters: position i gets identifier i + 1, and identifiers 1–4 versus 5–8
        /// select the array that Listener and LongPress write to.
        /// </summary>
        List<LineupCard> LineupCards { get; set; }

        /// <summary>
        /// Identifier of the last tapped card, kept so the asynchronous list callback knows which
        /// slot to fill.
        /// </summary>
        int TouchedIndex { get; set; }

        public RosterMove() : base(true)
        {
            RosterMoveList = new RosterMoveList();
            // The list reports picks through Listener, so it is wired here before any card can
            // open it.
            RosterMoveList.SetObserver(Listener);

            CallUp = new Player[4];
            SendDown = new Player[4];

            // Must run before LineupCards is built, because CU1…SD4 are XAML-generated fields that
            // are null until it runs.
            InitializeComponent();
            ad.AddBlock();

            LineupCards = new List<LineupCard>{ CU1, CU2, CU3, CU4, SD1, SD2, SD3, SD4 };

            for (int i = 0; i < LineupCards.Count; i++)
            {
                LineupCards[i].Identifier = i + 1;
                LineupCards[i].HideLock();
                LineupCards[i].IsRosterMove = true;
            }

            // The arrays were created above, so SetInfo and SetPlayers see all-null slots and
            // every card starts in add mode.
            Render();
            SetInfo();
            SetPlayers();

            lblSalary.FontSize = Control.Controller.Theme.SmallTextSize;
            lblRoster.FontSize = Control.Controller.Theme.SmallTextSize;

            lblSalary.IsVisible = League.GameConfig.SalaryCap;
            imgSalary.IsVisible = League.GameConfig.SalaryCap;

            btnConfirm.OnClick = OnConfirmClick;

            SetGameController();
        }

        void SetGameController()
        {
            LeftThumbStick = (x, y) => 
            {
                LayoutFactory.ScrollViewScroll(sv, svl, y);
            };

            ButtonX = () => 
            {
                var gameController = GameControllerArray.Get();
                // The exact type check means only a LineupCard itself, not a subclass, receives
                // the simulated long press.
                if(gameController != null && gameController.GetType() == typeof(LineupCard))
                {
                    ((LineupCard)gameController).LongPressedEvent();
                }
            };

            GameControllerArray.ScrollView = sv;
            // Rows form the controller navigation grid: the confirm button alone on top, then the
            // cards in pairs, with CU1 focused first.
            GameControllerArray.AddRow(new List<IGameController> { btnConfirm });
            GameControllerArray.AddRow(new List<IGameController> { CU1, CU2 });
            GameControllerArray.AddRow(new List<IGameController> { CU3, CU4 });
            GameControllerArray.AddRow(new List<IGameController> { SD1, SD2 });
            GameControllerArray.AddRow(new List<IGameController> { SD3, SD4 });
            GameControllerArray.SetActive(CU1);
        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;

            btnConfirm.BackgroundColor = Control.Controller.GetPrimaryColor(UserTeam);
            // The text color is derived from the same secondary color so the label stays readable
            // on the block background.
            blockCallUp.SetColors(Control.Controller.GetSecondaryColor(UserTeam), Control.Controller.GetTextColor(Control.Controller.GetSecondaryColor(UserTeam)));
            blockSendDown.SetColors(Control.Controller.GetSecondaryColor(UserTeam),
            Control.Controller.GetTextColor(Control.Controller.GetSecondaryColor(UserTeam)));
        }

        public void SetInfo()
        {
            // The full arrays, null slots included, are passed to the salary estimate, unlike
            // OnConfirmClick, which filters them first.
            var salary = UserTeam.GetProjectedSalaryCap(UserTeam.LineUp.RosterMoveSalaryEstimation(
                                             CallUp.ToList(),
                                             SendDown.ToList()));

            // Any position other than D or G counts as a forward. For example, 13 forwards on the
            // roster plus two forward call-ups and none sent down gives F = 15.
            var F = UserTeam.LineUp.ForwardOnRoster()
                      + CallUp.Count(x => x != null && x.Position != Position.D && x.Position != Position.G)
                      - SendDown.Count(x => x != null && x.Position != Position.D && x.Position != Position.G);

            var D = UserTeam.LineUp.DefenseOnRoster()
                      + CallUp.Count(x => x != null && x.Position == Position.D)
                      - SendDown.Count(x => x != null && x.Position == Position.D);

            var G = UserTeam.LineUp.GoalieOnRoster()
                      + CallUp.Count(x => x != null && x.Position == Position.G)
                      - SendDown.Count(x => x != null && x.Position == Position.G);

            lblSalary.Text = Conv.ToString(salary) + "/" + Conv.ToString(League.SalaryCap);
            lblRoster.Text = F.ToString() + "F | " + D.ToString() + "D | " + G.ToString() + "G";

            // Red unless forwards are 12–14, defense 6–7 and goalies exactly 2. With F = 15 from
            // the example above, the roster icon turns red.
            if (F > 14 || D > 7 || G != 2 || D < 6 || F < 12)
            {
                imgRoster.Source = "icplayerred.png";
            }
            else
            {
                imgRoster.Source = "icplayergreen.png";
            }

            if (salary > League.SalaryCap)
            {
                imgSalary.Source = "icmoneyred.png";
            }
            else
            {
                imgSalary.Source = "icmoneygreen.png";
            }
        }

        public void SetPlayers()
        {
            // Each slot maps to a fixed card, and a null slot shows the card's add state instead
            // of a player.
            if (CallUp[0] == null)
                CU1.SetAddMode();
            else
                CU1.SetPlayer(CallUp[0]);

            if (CallUp[1] == null)
                CU2.SetAddMode();
            else
                CU2.SetPlayer(CallUp[1]);

            if (CallUp[2] == null)
                CU3.SetAddMode();
            else
                CU3.SetPlayer(CallUp[2]);

            if (CallUp[3] == null)
                CU4.SetAddMode();
            else
                CU4.SetPlayer(CallUp[3]);

            if (SendDown[0] == null)
                SD1.SetAddMode();
            else
                SD1.SetPlayer(SendDown[0]);

            if (SendDown[1] == null)
                SD2.SetAddMode();
            else
                SD2.SetPlayer(SendDown[1]);

            if (SendDown[2] == null)
                SD3.SetAddMode();
            else
                SD3.SetPlayer(SendDown[2]);

            if (SendDown[3] == null)
                SD4.SetAddMode();
            else
                SD4.SetPlayer(SendDown[3]);
        }

        public override void SetText()
        {
            Title = "Roster Move";
            LANTALIO.Control.Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            foreach (var lineup in LineupCards)
            {
                lineup.SetObserver((int id) =>
                {
                    // Identifiers 1–4 build the list in its first mode. The ids currently on the
                    // cards are passed so the list can mark them as already picked.
                    RosterMoveList.Build(id <= 4, GetSelectedPlayersId());
                    Control.Controller.Push(RosterMoveList);
                    TouchedIndex = id;
                });

                lineup.OutsideLongPress = LongPress;
            }
        }

        async void OnConfirmClick()
        {
            // Empty slots are dropped so that verification and the league move only see real
            // players.
            var callUp = CallUp.Where(x => x != null).ToList();
            var sendDown = SendDown.Where(x => x != null).ToList();
            var help = Verification.HelpRosterMove(callUp, sendDown);
            var response = Verification.CheckRosterMove(callUp, sendDown, UserTeam);

            // The help check takes precedence, so its warning is shown even when CheckRosterMove
            // would have returned Ok.
            if (help == Help.RosterMoveAddPlayer)
            {
                await PopupNavigation.Instance.PushAsync(new Notifications.Notification(LANTALIO.Control.Controller.GetMessage(help), NotificationType.Warning));
            }
            else if (response == Response.Ok)
            {                
                // After the move is applied, both arrays and all cards are cleared so the screen
                // starts a fresh move.
                League.Mouvement(UserTeam, MinorUserTeam, callUp, sendDown, false, true);

                for (int i = 0; i < CallUp.Count(); i++)
                    CallUp[i] = null;

                for (int i = 0; i < SendDown.Count(); i++)
                    SendDown[i] = null;

                foreach (var lineup in LineupCards)
                {
                    lineup.Player = null;
                    lineup.SetAddMode();
                }

                var buttons = LayoutFactory.GetRosterMoveAlertButtons();
                // Only the first alert button gets a handler here: it opens the Lineup page and
                // closes every popup.
                buttons[0].OnClick += async () => 
                {
                    Control.Controller.Push(new Lineup());
                    await PopupNavigation.Instance.PopAllAsync();
                };

                await PopupNavigation.Instance.PushAsync(new Alert(UserTeam,
                                                                "Lineup Updated",
                                                                "Your lineup has been updated, do you want to review it?",
                                                                buttons,
                                                                fade: false,
                                                                isClosable: false));
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Notifications.Notification(LANTALIO.Control.Controller.GetMessage(response), NotificationType.Error));
            }
        }

        public override void SetToolbar() { }

        public void Listener(int player, int index)
        {
            // Identifiers 1–4 select SendDown at index id − 1, and 5–8 select CallUp at index id −
            // 5. For example, identifier 6 writes CallUp[1].
            Player[] players = TouchedIndex <= 4 ? SendDown : CallUp;
            int playerIndex = TouchedIndex <= 4 ? TouchedIndex - 1: TouchedIndex - 5;
            // Looks for a card already holding the picked player, so that one player never
            // occupies two cards.
            LineupCard lineUp = LineupCards.FirstOrDefault(x => x.Player != null && x.Player.ID == player);
            if (lineUp != null)
            {          
                lineUp.Player = null;
                lineUp.SetAddMode();

                Player[] oldPlayers = lineUp.Identifier <= 4 ? SendDown : CallUp;
                int oldIndex = lineUp.Identifier <= 4 ? lineUp.Identifier - 1 : lineUp.Identifier - 5;
                oldPlayers[oldIndex] = null;

                // Picking the player already on the tapped card leaves it cleared, which acts as a
                // toggle. Otherwise the player moves from the old card to the tapped one.
                if (lineUp.Identifier != TouchedIndex)
                {
                    var newLineUp = LineupCards.First(x => x.Identifier == TouchedIndex);
                    newLineUp.SetPlayer(League.GetPlayer(player, true));
                    players[playerIndex] = newLineUp.Player;
                }
            }
            else
            {
                // A new player overwrites whatever the tapped card and slot held before.
                var newLineUp = LineupCards.First(x => x.Identifier == TouchedIndex);
                newLineUp.SetPlayer(League.GetPlayer(player, true));
                players[playerIndex] = newLineUp.Player;
            }

            // The list selection and the summary are refreshed from the cards' current players
            // after every pick.
            RosterMoveList.ResetSelected(GetSelectedPlayersId());
            SetInfo();
        }

        /// <summary>
        /// Reads ids from the cards rather than the arrays, so it reflects what is displayed.
        /// </summary>
        List<int> GetSelectedPlayersId()
        {
            List<int> ids = new List<int>();
            foreach (var lineup in LineupCards)
            {
                if (lineup.Player != null)
                {
                    ids.Add(lineup.Player.ID);
                }
            }

            return ids;
        }

        /// <summary>
        /// Clears only the array slot for the pressed card, using the same identifier mapping as
        /// Listener, then refreshes the list selection and the summary.
        /// </summary>
        void LongPress(int idx)
        {
            Player[] players = idx <= 4 ? SendDown : CallUp;
            int playerIndex = idx <= 4 ? idx - 1 : idx - 5;
            players[playerIndex] = null;
            RosterMoveList.ResetSelected(GetSelectedPlayersId());
            SetInfo();
        }
    }
}
