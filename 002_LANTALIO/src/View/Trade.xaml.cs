/*
 * Builds a trade screen between a top team and a bottom team, each offering up to five players or
 * draft picks on trade cards. One constructor starts an empty trade. In roster mode it adds a
 * free-agent team and lets both sides be switched; otherwise the top side is the user's team. The
 * other constructor opens a given trade through SetDefinedTrade. Init must run before any card is
 * filled, because it creates the card lists and wires the selector observers. SetGameController
 * then maps controller input onto whichever page is active and rebuilds the focus rows in a fixed
 * order that the trigger handler depends on.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using LANTALIO.Control;
using Hockey_Legacy_2;
using Hockey_Legacy_2.Trophies;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Lists;
using LANTALIO.Renderer;

namespace LANTALIO.View
{
    public partial class Trade : Visual.HLMPage
    {
        List<Badge> LeagueTradeBlockPositions { get; set; }
        DataListView BlockListView { get; set; }
        DataListView UntradeableListView { get; set; }
        LANTALIO.Lists.TradeList TradeList { get; set; }
        TradeCard LastTouched { get; set; }
        Hockey_Legacy_2.Model.Team TeamTop { get; set; }
        Hockey_Legacy_2.Model.Team TeamBottom { get; set; }
        /// <summary>
        /// Team whose trade block the Block page shows. SetGameController compares its ID with the
        /// user team to choose the first focused control there.
        /// </summary>
        Hockey_Legacy_2.Model.Team TeamBlock { get; set; }
        /// <summary>
        /// Five cards per side. Init numbers them 1 to 5 on top and 6 to 10 at the bottom, so one
        /// identifier gives both side and slot.
        /// </summary>
        List<TradeCard> TopTradeCards { get; set; }
        List<TradeCard> BottomTradeCards { get; set; }
        List<Player> PlayersTop { get; set; }
        List<Pick> PicksTop { get; set; }
        List<Player> PlayersBottom { get; set; }
        List<Pick> PicksBottom { get; set; }
        List<Hockey_Legacy_2.Model.Team> Teams { get; set; }
        List<int> ActiveFilter { get; set; }
        /// <summary>
        /// When true, the ad and bottom navigation are hidden. A free-agent team is added, both
        /// team selectors can be switched, the value bar and retain-salary label are hidden, and no
        /// need or surplus colouring is applied.
        /// </summary>
        bool IsFromRoster { get; set; }
        bool TradeFinder { get; set; }
        /// <summary>
        /// 0 is the trade page and 1 the block page; the controller handlers branch on it.
        /// </summary>
        int ActivePage { get; set; }

        public Trade(bool isFromRoster = false) : base(true)
        {
            InitializeComponent();
            IsFromRoster = isFromRoster;
            ActiveFilter = new List<int> { 0 };

            bottomNav.AddPages("Trade", "Block", "History");
            ShowPage(0);
            ad.IsVisible = !IsFromRoster;
            bottomNav.IsVisible = !IsFromRoster;

            InitialiseTradePage(isFromRoster);
            // The trade block is only built outside roster mode, so BlockListView and
            // UntradeableListView stay null in roster mode.
            if (!isFromRoster) InitialiseTradeBlock();

            // The bottom selector can cycle through every team except the current top team.
            bottomTeamTrade.SetGestures(GetTeamsWithoutTop());

            if (IsFromRoster) topTeamTrade.SetGestures(GetTeamsWithoutBottom());
            SetGameController();
        }
        /// <summary>
        /// Requires at least two teams, since both branches below read a second team.
        /// </summary>
        void InitialiseTradePage(bool isFromRoster)
        {
            // ToList makes a new list, so adding and removing teams below leaves League.TeamList
            // unchanged.
            Teams = League.TeamList.ToList().OrderBy(x => x.City).ToList();
            if (isFromRoster)
            {
                // Placeholder free-agent team with ID -1 and no skaters or goalies, so roster
                // moves to and from free agency can be set up as trades.
                Teams.Add(new Hockey_Legacy_2.Model.Team(LeagueId.Major, -1, 100, "Free Agent", "FA", "", false, new List<Skater>(), new List<Goalie>(), new TeamStats(HLMCore.Model.StatType.Season, 100), new List<Trophy>(), 0, 0, "#ffffff", "#000000", "#000000", true, true, false));
                Teams.RemoveAll(x => x.ID == 55);
            }
            TradeList = new Lists.TradeList(true, isFromRoster);
            PlayersTop = new List<Player>();
            PlayersBottom = new List<Player>();
            PicksTop = new List<Pick>();
            PicksBottom = new List<Pick>();
            if (!isFromRoster)
            {
                TeamTop = UserTeam;
                TeamBottom = GetTeamsWithoutTop().First();
            }
            else
            {
                // In roster mode neither side is tied to the user: the first two teams of the
                // city-sorted list start as top and bottom.
                TeamTop = Teams.First();
                TeamBottom = Teams[1];
            }

            Init();
            Render();
        }
        /// <summary>
        /// Resets both sides to a first "add" card, binds the current teams to the selectors, and
        /// registers observers. It runs again from SetDefinedTrade, so each call replaces the card
        /// lists and observers.
        /// </summary>
        void Init()
        {
            if (IsFromRoster)
            {
                topTeamTrade.ArrowVisible = true;
                topTeamTrade.DescriptionVisible = false;
                bottomTeamTrade.DescriptionVisible = false;
                tradeProgress.IsVisible = false;
                lblRetainSalary.IsVisible = false;
            }
            else
            {
                // Outside roster mode the value bar is shown unless the league config hides trade
                // values. The retain-salary label appears only when a salary cap is on.
                if (League.GameConfig.HideTradeValue)
                {
                    tradeProgress.IsVisible = false;
                }
                lblRetainSalary.IsVisible = League.GameConfig.SalaryCap;
            }
            topTeamTrade.SetTeam(TeamTop);
            bottomTeamTrade.SetTeam(TeamBottom);
            // The selectors report which side changed: top passes false and bottom passes true.
            // TradeList passes its own flag to the same Listener.
            topTeamTrade.SetObserver(() => Listener(false));
            bottomTeamTrade.SetObserver(() => Listener(true));
            TradeList.SetObserver(Listener);
            cardTop1.SetAdd();
            cardBottom1.SetAdd();
            TopTradeCards = new List<TradeCard>() { cardTop1, cardTop2, cardTop3, cardTop4, cardTop5 };
            BottomTradeCards = new List<TradeCard>() { cardBottom1, cardBottom2, cardBottom3, cardBottom4, cardBottom5 };
            for (int i = 0; i < TopTradeCards.Count(); i++)
            {
                TopTradeCards[i].Identifier = i + 1;
            }
            for (int i = 0; i < BottomTradeCards.Count(); i++)
            {
                BottomTradeCards[i].Identifier = i + 6;
            }
            UpdateProgressBar(50);
        }
        /// <summary>
        /// IsFromRoster is never set here, so it stays false. The check further down therefore
        /// never gives the top selector gestures, and the user's side stays fixed.
        /// </summary>
        public Trade(Hockey_Legacy_2.Model.Team top, Hockey_Legacy_2.Model.Team bottom, List<Player> pTop, List<Player> pBottom, List<Pick> piTop, List<Pick> piBottom) : base(true)
        {
            InitializeComponent();
            TradeList = new Lists.TradeList(true, false);
            Teams = League.TeamList.ToList();
            ActiveFilter = new List<int> { 0 };
            bottomNav.AddPages("Trade", "Block", "History");
            ShowPage(0);
            SetDefinedTrade(top, bottom, pTop, pBottom, piTop, piBottom);
            Render();
            bottomTeamTrade.SetGestures(GetTeamsWithoutTop());
            if (IsFromRoster) topTeamTrade.SetGestures(GetTeamsWithoutBottom());
            SetGameController();
        }
        /// <summary>
        /// Assigns the shoulder, stick, button and trigger handlers, then rebuilds the focus grid
        /// for ActivePage. It must be called again whenever the page changes.
        /// </summary>
        void SetGameController()
        {
            Shoulder = (left) =>
            {
                // Shoulder buttons only switch pages outside roster mode, where the bottom
                // navigation is visible.
                if (!IsFromRoster)
                {
                    if (!left)
                    {
                        if (ActivePage == 0)
                        {
                            bottomNav.Click(1);
                        }
                        else if (ActivePage == 1)
                        {
                            // After the click, ActivePage is set to 1 whatever Click did. The
                            // stick and trigger handlers then keep treating input as on the block
                            // page.
                            bottomNav.Click(2);
                            ActivePage = 1;
                        }
                    }
                    else
                    {
                        if (ActivePage == 0)
                        {
                            bottomNav.Click(2);
                            // Likewise, the left shoulder from page 0 opens page 2 but leaves
                            // ActivePage at 0.
                            ActivePage = 0;
                        }
                        else if (ActivePage == 1)
                        {
                            bottomNav.Click(1);
                        }
                    }
                }
            };
            LeftThumbStick = (x, y) =>
            {
                if (ActivePage == 0)
                {
                    LayoutFactory.ScrollViewScroll(sv, xLayout, y);
                }
                else if (ActivePage == 1)
                {
                    // On the block page a sideways tilt of at least 0.5 scrolls the focused list
                    // horizontally, and smaller tilts scroll the page vertically. For example, x =
                    // 0.3 and y = 0.8 scrolls vertically. A RowItem with Meta 0 belongs to the
                    // on-the-block list; any other Meta scrolls the untradeable list.
                    if (Math.Abs(x) >= 0.5f)
                    {
                        var item = GameControllerArray.Get();
                        if (item != null && item.GetType() == typeof(LANTALIO.Renderer.RowItem))
                        {
                            if (((LANTALIO.Renderer.RowItem)item).Meta == 0) LayoutFactory.ScrollViewScrollX(BlockListView, onTheBlockContainer, x);
                            else LayoutFactory.ScrollViewScrollX(UntradeableListView, untradeableContainer, x);
                        }
                    }
                    else
                    {
                        LayoutFactory.ScrollViewScroll(stkTradeBlock, svll, y);
                    }
                }
            };
            // Gives controller users the long-press action of the focused trade card or list row.
            ButtonX = () =>
            {
                var item = GameControllerArray.Get();
                if (item != null && item.GetType() == typeof(LANTALIO.Renderer.TradeCard))
                {
                    ((LANTALIO.Renderer.TradeCard)item).OnLongPress();
                }
                else if (item != null && item.GetType() == typeof(LANTALIO.Renderer.RowItem))
                {
                    ((LANTALIO.Renderer.RowItem)item).OnLongClick();
                }
            };
            Trigger = (left) =>
            {
                if (ActivePage == 0)
                {
                    // The top selector only has arrows in roster mode. Rows 0 to 5 are the top
                    // selector and its five cards, as added below, so Y of 5 or less drives the
                    // top team and anything lower drives the bottom team.
                    if (topTeamTrade.HasArrow())
                    {
                        if (GameControllerArray.Y <= 5) topTeamTrade.Arrow(left);
                        else bottomTeamTrade.Arrow(left);
                    }
                    else bottomTeamTrade.Arrow(left);
                }
                else
                {
                    if (left) TradeBlockArrowLeft();
                    else TradeBlockArrowRight();
                }
            };

            // The row order here fixes the Y indexes that the trigger handler tests, so inserting
            // a row above the bottom selector would shift that boundary.
            GameControllerArray.ClearRows();
            if (ActivePage == 0)
            {
                GameControllerArray.ScrollView = sv;
                sv.ScrollToAsync(0, 0, false);
                GameControllerArray.AddRow(new List<IGameController>() { topTeamTrade });
                GameControllerArray.AddRow(new List<IGameController>() { cardTop1 });
                GameControllerArray.AddRow(new List<IGameController>() { cardTop2 });
                GameControllerArray.AddRow(new List<IGameController>() { cardTop3 });
                GameControllerArray.AddRow(new List<IGameController>() { cardTop4 });
                GameControllerArray.AddRow(new List<IGameController>() { cardTop5 });
                GameControllerArray.AddRow(new List<IGameController>() { bottomTeamTrade });
                GameControllerArray.AddRow(new List<IGameController>() { cardBottom1 });
                GameControllerArray.AddRow(new List<IGameController>() { cardBottom2 });
                GameControllerArray.AddRow(new List<IGameController>() { cardBottom3 });
                GameControllerArray.AddRow(new List<IGameController>() { cardBottom4 });
                GameControllerArray.AddRow(new List<IGameController>() { cardBottom5 });
                if (!IsFromRoster)
                {
                    // The retain-salary row is added only outside roster mode, matching where Init
                    // can show that label.
                    GameControllerArray.AddRow(new List<IGameController>() { lblRetainSalary });
                }
                GameControllerArray.AddRow(new List<IGameController>() { btnTrade });
                GameControllerArray.SetActive(cardTop1);
            }
            else
            {
                GameControllerArray.ScrollView = stkTradeBlock;
                stkTradeBlock.ScrollToAsync(0, 0, false);
                GameControllerArray.AddRow(new List<IGameController>() { lblBlockTeamName });
                GameControllerArray.AddRow(new List<IGameController>() { blockEdit });
                GameControllerArray.AddListview(BlockListView, false);
                GameControllerArray.AddRow(new List<IGameController>() { blockEditUntradeable });
                GameControllerArray.AddListview(UntradeableListView, false);
                GameControllerArray.AddRow(new List<IGameController>() { btnFindTrade, btnViewTradeBlock });
                // On the user's own block the edit control gets focus; for other teams focus goes
                // to the trade finder.
                if (TeamBlock.ID == UserTeam.ID) GameControllerArray.SetActive(blockEdit);
                else GameControllerArray.SetActive(btnFindTrade);
            }
        }

        /// <summary>
        /// Puts the user's team on top whichever side of the offer it is on, swapping every player
        /// and pick list with it.
        /// </summary>
        public void SetDefinedTrade(TradeOffer2 offer)
        {
            if (offer.One.ID == UserTeam.ID)
            {
                SetDefinedTrade(offer.One, offer.Two, offer.PlayerOne, offer.PlayerTwo, offer.PickOne, offer.PickTwo);
            }
            else
            {
                SetDefinedTrade(offer.Two, offer.One, offer.PlayerTwo, offer.PlayerOne, offer.PickTwo, offer.PickOne);
            }
        }
        /// <summary>
        /// Cards are filled with players first, then picks. The next slot becomes the add card if
        /// one is left. For example, two players and one pick fill slots 0 to 2, slot 3 becomes
        /// add, and slot 4 stays empty. Five items leave no add card.
        /// </summary>
        void SetDefinedTrade(Hockey_Legacy_2.Model.Team top, Hockey_Legacy_2.Model.Team bottom, List<Player> pTop, List<Player> pBottom, List<Pick> piTop, List<Pick> piBottom)
        {
            PlayersTop = pTop;
            PlayersBottom = pBottom;
            PicksTop = piTop;
            PicksBottom = piBottom;
            TeamTop = top;
            TeamBottom = bottom;
            Init();
            try
            {
                TopTradeCards[0].SetAdd();
                for (int i = 1; i < TopTradeCards.Count; i++) TopTradeCards[i].SetEmpty();
                BottomTradeCards[0].SetAdd();
                for (int i = 1; i < BottomTradeCards.Count; i++) BottomTradeCards[i].SetEmpty();
                for (int i = 0; i < pTop.Count(); i++)
                {
                    TopTradeCards[i].SetPlayer(pTop[i]);
                    // Green marks a top-side asset that the bottom team's trade block lists as a
                    // need.
                    if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(pTop[i], false)) TopTradeCards[i].SetNameColor(Color.Green);
                }
                for (int i = 0; i < piTop.Count(); i++)
                {
                    TopTradeCards[i + pTop.Count()].SetPlayer(piTop[i]);
                    if (!IsFromRoster && TeamBottom.TradeBlock.IsNeed(piTop[i])) TopTradeCards[i + pTop.Count()].SetNameColor(Color.Green);
                }
                if (pTop.Count() + piTop.Count() <= TopTradeCards.Count() - 1) TopTradeCards[pTop.Count() + piTop.Count()].SetAdd();
                for (int i = 0; i < pBottom.Count(); i++)
                {
                    BottomTradeCards[i].SetPlayer(pBottom[i]);
                    // Red marks a bottom-side asset the bottom team lists as surplus; both
                    // colourings read the bottom team's block.
                    if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(pBottom[i])) BottomTradeCards[i].SetNameColor(Color.Red);
                }
                for (int i = 0; i < piBottom.Count(); i++)
                {
                    BottomTradeCards[i + pBottom.Count()].SetPlayer(piBottom[i]);
                    if (!IsFromRoster && TeamBottom.TradeBlock.IsSurplus(piBottom[i])) BottomTradeCards[i + pBottom.Count()].SetNameColor(Color.Red);
                }
                if (pBottom.Count() + piBottom.Count() <= BottomTradeCards.Count() - 1) BottomTradeCards[pBottom.Count() + piBottom.Count()].SetAdd();
            }
            catch (Exception e)
            {
                // More than five items on a side overruns the card list. The four counts are
                // reported through SetInformation before the exception is rethrown.
                Controller.SetInformation(pTop.Count.ToString() + " " + piTop.Count.ToString() + " " + pBottom.Count.ToString() + " " + piBottom.Count.ToString());
                throw e;
            }
            // Value and info are recomputed only after every card holds its asset.
            SetValue();
            SetInfo();
            GameControllerArray.SetActive();
        }

        /// <summary>
        /// ClearPlayers receives the negation of the bottom flag. After the swap the top cards are
        /// recoloured against the new bottom team's needs, checking a card's player before its
        /// pick.
        /// </summary>
        void ChangeBottomTeam(Hockey_Legacy_2.Model.Team team, bool bottom = true)
        {
            TeamBottom = team;
            ClearPlayers(!bottom);
            bottomTeamTrade.SetTeam(TeamBottom);
            foreach (var t in TopTradeCards)
            {
                t.ClearNameColor();
                if (!IsFromRoster && t.Player != null && TeamBottom.TradeBlock.IsNeed(t.Player, false))
                {
                    t.SetNameColor(Color.Green);
                }
                else if (!IsFromRoster && t.Pick != null && TeamBottom.TradeBlock.IsNeed(t.Pick))
                {
                    t.SetNameColor(Color.Green);
                }
            }
            SetInfo();
        }
    }
}
