/*
 * Builds the trade block section of the Trade page: a picker of team cities, a coloured team
 * header, the "on the block" and untradeable player lists, needs and surplus badges, and the trade
 * finder list. SetTradeBlock styles the header from the team's colours, then rebuilds both lists
 * through SetTradeBlockPlayer and swaps them into their containers. The press handlers read row
 * ids from BlockListView and UntradeableListView, so they rely on the lists that SetTradeBlock
 * built last. TeamBlock, TeamBottom and TradeFinder are shared between these methods, and
 * OnAppearing resets TradeFinder and redraws the block when page 1 is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Microcharts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static LANTALIO.Control.Controller;
using static LANTALIO.Control.LayoutFactory;

namespace LANTALIO.View
{
    public partial class Trade : HLMPage {

        /// <summary>
        /// Fills the picker with every team's city in alphabetical order and makes the user's team
        /// the default team shown on the block.
        /// </summary>
        private void InitialiseTradeBlock() {
            List<string> name_list = new List<string>();
            foreach (Team team in Hockey_Legacy_2.Model.League.TeamList.OrderBy(x => x.City)) {
                name_list.Add(team.City);
            }
            picker.ItemsSource = name_list;

            TeamBlock = UserTeam;
        }

        private void SetTradeBlock(Team team) {
            btnViewTradeBlock.BackgroundColor = Control.Controller.PrimaryColorFromBackground(team, Theme.ContentColor);
            btnViewTradeBlock.TextColor = Control.Controller.GetTextColor(btnViewTradeBlock.BackgroundColor);

            // Edit controls appear only for the user's own team, so the "nobody" label shows only
            // for an empty block the user owns; another team's empty block shows no label.
            blockEdit.IsVisible = team.ID == UserTeam.ID;
            if (blockEdit.IsVisible && team.TradeBlock.OnTheBlock.Count() == 0) {
                lblNobodyTradeBlock.IsVisible = true;
            }
            else
                lblNobodyTradeBlock.IsVisible = false;

            // The untradeable section and its edit control are shown only for the user's team.
            stkNotTradeable.IsVisible = team.ID == UserTeam.ID;
            blockEditUntradeable.IsVisible = stkNotTradeable.IsVisible;

            if (blockEditUntradeable.IsVisible && team.TradeBlock.Untradeable.Count() == 0) {
                lblNobodyUntradeable.IsVisible = true;
            }
            else
                lblNobodyUntradeable.IsVisible = false;

            // TeamBlock is always updated, but TeamBottom only changes for other teams, so viewing
            // the user's own block keeps the previously chosen trade partner.
            TeamBlock = team;
            if (team.ID != UserTeam.ID) {
                TeamBottom = team;
            }

            blockTeamInfo.BackgroundColor = Control.Controller.PrimaryColorFromBackground(team, Theme.ContentColor);
            lblBlockTeamName.Text = team.City.ToUpper();
            lblBlockTeamName.TextColor = Control.Controller.GetTextColor(blockTeamInfo.BackgroundColor);

            // Produces text such as "30-20-5 | <status> | <cap space>": wins, losses and overtime
            // losses, then the team status and formatted cap space.
            lblBlockTeamDescription.Text = team.Stats.Win.ToString() + "-" + team.Stats.Loss.ToString() + "-" + team.Stats.OTL.ToString() + " | " + team.Status.ToString() + " | " + Conv.ToString(team.CapSpace);
            lblBlockTeamDescription.TextColor = Control.Controller.GetTextColor(blockTeamInfo.BackgroundColor);

            arrowLeft.BackgroundColor = Control.Controller.GetComplementaryColor(team);
            arrowRight.BackgroundColor = Control.Controller.GetComplementaryColor(team);

            btnFindTrade.BackgroundColor = Control.Controller.PrimaryColorFromBackground(team, Theme.ContentColor);
            btnFindTrade.TextColor = Control.Controller.GetTextColor(btnFindTrade.BackgroundColor);

            // The arrow labels start from white and are adjusted against the complementary colour
            // behind them.
            lblArrowLeft.TextColor = Control.Controller.ColorFromBackground(Color.White, arrowLeft.BackgroundColor);
            lblArrowRight.TextColor = Control.Controller.ColorFromBackground(Color.White, arrowRight.BackgroundColor);

            // The players are sorted by value here, but SetTradeBlockPlayer sorts them again by
            // overall; that sort is stable, so players with equal overall stay in value order.
            // Build is passed false so the handlers are set before Build runs.
            BlockListView = SetTradeBlockPlayer(team, team.TradeBlock.OnTheBlock.OrderByDescending(x => x.Value).ToList(), false, false);
            BlockListView.LongPress = LongPress_Open;
            BlockListView.Press = ListView_ItemTapped_Open;
            BlockListView.SetIsBounceEnabled(false);
            BlockListView.Build();

            // The container is cleared on every call so the previous team's list is removed; an
            // empty list is not added, which leaves room for the "nobody" label.
            onTheBlockContainer.Children.Clear();
            if (BlockListView.Items.Count > 0) {
                onTheBlockContainer.Children.Add(BlockListView);
            }

            UntradeableListView = SetTradeBlockPlayer(team, team.TradeBlock.Untradeable.OrderByDescending(x => x.Value).ToList(), false, false);
            // A tap and a long press on an untradeable player both open the player card.
            UntradeableListView.LongPress = UntradeablePress;
            UntradeableListView.Press = UntradeablePress;
            UntradeableListView.SetIsBounceEnabled(false);

            UntradeableListView.Build();
            untradeableContainer.Children.Clear();
            if (UntradeableListView.Items.Count > 0) {
                untradeableContainer.Children.Add(UntradeableListView);
            }
        }

        /// <summary>
        /// Pushes a trade list whose rows show a trade notification for the chosen team.
        /// TradeFinder is set so that ListView_ItemTapped_Open can pop this list before it acts.
        /// </summary>
        private void SetTradeFinderList(Team team) {
            TradeFinder = true;
            TradeList data_list = new TradeList(true);
            data_list.PopOnClick = false;
            // An id is looked up as a player first and as a pick only when no player matches; if
            // neither matches, nothing happens.
            data_list.SetObserver(delegate (int id, int row) {
                Player player = Hockey_Legacy_2.Model.League.GetPlayer(id, true);
                if (player != null)
                    ShowFindTradeNotification(player, team);
                else {
                    Pick pick = Hockey_Legacy_2.Model.League.GetPick(id);
                    if (pick != null) {
                        ShowFindTradeNotification(pick, team);
                    }
                }
            });

            // For another team the user's team is passed as the partner; for the user's own team
            // no partner is passed.
            if (team.ID != UserTeam.ID) {
                data_list.Build(team, new List<int>(), new List<int>(), UserTeam);
            }
            else {
                data_list.Build(UserTeam, new List<int>(), new List<int>(), null);
            }

            Control.Controller.Push(data_list);
        }

        /// <summary>
        /// Builds a DataListView from parallel per-row lists whose indexes must stay aligned. The
        /// first column holds the row counter, and the press handlers turn IOnClick.Text into a row
        /// index and then into a player id through GetId, using the ids added here in the same
        /// order.
        /// </summary>
        private DataListView SetTradeBlockPlayer(Team team, List<Player> players, bool build, bool showLogo) {
            List<string[]> data = new List<string[]>();
            List<Color[]> colorData = new List<Color[]>();
            List<int> id = new List<int>();
            List<Color> color = new List<Color>();
            List<FontAttributes[]> fontAttributes = new List<FontAttributes[]>();
            List<Color[]> textColors = new List<Color[]>();
            List<string[]> images = new List<string[]>();

            // When GameConfig is null or HideTradeValue is set, the value column gets an empty
            // header, "0" as its data and a width of 0, which hides it.
            string[] columnName = { "", "NAME", Hockey_Legacy_2.Model.League.GameConfig == null || Hockey_Legacy_2.Model.League.GameConfig.HideTradeValue ? "" : "VALUE", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "YL", "SALARY", "EXTENSION" };
            int i = 0;

            foreach (Player player in players.OrderByDescending(x => x.Overall)) {
                data.Add(new string[] { i.ToString(), " " + player.ShortFirstName + player.LastName, Hockey_Legacy_2.Model.League.GameConfig == null || Hockey_Legacy_2.Model.League.GameConfig.HideTradeValue ? "0" : player.Value.ToString(), player.GetPositionString(), player.PlayerType.ToString(), player.GetAge().ToString(), player.Overall.ToString(), player.GetPotentialString(), player.GetLenght().ToString(), Conv.ToString(player.GetSalary()), player.GetExtensionString() });
                Color[] colorArray = GenerateColorArray(columnName.Length);
                // Column 7 is the potential column; its badge colour comes from the player's
                // motivation.
                colorArray[7] = Controller.GetColor(player.Motivation);
                colorData.Add(colorArray);

                id.Add(player.ID);

                FontAttributes[] fontAttributesArray = GenerateFontAttributeArray(columnName.Length);
                Color[] textColorsArray = GenerateTextColorArray(columnName.Length, Control.Controller.Theme.MainTextColor);
                fontAttributesArray[7] = FontAttributes.Bold;
                // Without the detailed list, the motivation colour goes on the potential text
                // instead, since the badges are added only in detailed mode further down.
                if (!Hockey_Legacy_2.Model.League.GameConfig.DetailedList)
                    textColorsArray[7] = Controller.GetColor(player.Motivation);

                // Rows alternate colours by parity, so row 0 uses RowColor, row 1
                // AlternateRowColor, and so on.
                Color c = (i % 2 == 0) ? Control.Controller.Theme.RowColor : Control.Controller.Theme.AlternateRowColor;
                fontAttributes.Add(fontAttributesArray);
                textColors.Add(textColorsArray);
                color.Add(c);

                // Only the name column can hold an image, the team logo, and only when showLogo is
                // true; both callers in this file pass false.
                images.Add(new string[] { "", showLogo ? Control.Controller.GetTeamLogo(player.GetTeam(), ImageSize.Small, false) : "", "", "", "", "", "", "", "", "", "" });

                i++;
            }

            DataListView dataList = new DataListView(data, columnName, Theme.RowColor, Theme.AlternateRowColor);
            dataList.Width = new int[] { 0, Control.Controller.GetListWidth(ListWidth.Name), Hockey_Legacy_2.Model.League.GameConfig == null || Hockey_Legacy_2.Model.League.GameConfig.HideTradeValue ? 0 : Control.Controller.GetListWidth(ListWidth.TradeValue), Control.Controller.GetListWidth(ListWidth.Position), Control.Controller.GetListWidth(ListWidth.TripleStat), Control.Controller.GetListWidth(ListWidth.DoubleStat), Control.Controller.GetListWidth(ListWidth.DoubleStat), Control.Controller.GetListWidth(ListWidth.Potential), Control.Controller.GetListWidth(ListWidth.SingleStat), Control.Controller.GetListWidth(ListWidth.Contract), Control.Controller.GetListWidth(ListWidth.Contract) };
            dataList.TextAlignment = new TextAlignment[] { global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Start, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center, global::Xamarin.Forms.TextAlignment.Center };

            // Column 2 is the value column, which is drawn as a percent bar.
            dataList.AddPercentBar(2);

            dataList.SetId(id);
            dataList.SetInformations(new List<string> { "", "Name", "Value", "Position", "Type", "Age", "Overall", "Potential", "Years left", "Salary", "Contract extension" });
            dataList.SetBackgroundColor(color);
            dataList.AddImages(images);

            dataList.HeaderBackgroundColor = Control.Controller.GetSecondaryColor(team);
            dataList.HeaderTextColor = Color.White;

            // Detailed mode shows the motivation colours as badges; otherwise it uses the bold
            // potential font set per row.
            if (Hockey_Legacy_2.Model.League.GameConfig.DetailedList) {
                dataList.AddBadge(colorData);
            }
            else {
                dataList.FontAttributes = fontAttributes;
            }
            dataList.TextColor = textColors;

            if (build)
                dataList.Build();

            // Shows the trade block panel as a side effect every time a list is built.
            stkTradeBlock.IsVisible = true;

            return dataList;
        }

        /// <summary>
        /// Replaces the needs and surplus badges. An empty list shows a single "None" badge.
        /// Entries are sorted by descending magnitude and only the first entry for each position is
        /// kept, so needs of Center 5, Defense 4 and Center 3 give two badges: the Center 5 entry,
        /// then Defense.
        /// </summary>
        private void SetNeedAndSurplus(Team team) {
            stkNeeds.Children.Clear();
            stkSurplus.Children.Clear();

            List<Position> needs = new List<Position>();
            if (team.TradeBlock.Needs.Count == 0) {
                Badge badge = new Badge();
                badge.Text = "None";
                stkNeeds.Children.Add(badge);
            }
            else {
                foreach (HLMCore.Model.Needs item in team.TradeBlock.Needs.OrderByDescending(x => x.Magnetude)) {
                    if (needs.Count(y => y == item.Position) == 0) {
                        Badge badge = new Badge();
                        badge.Text = Conv.ToSpaceCapital(item.ToString(), true);
                        stkNeeds.Children.Add(badge);
                        needs.Add(item.Position);
                    }
                }
            }

            // The position list is reset so surplus entries are deduplicated separately from
            // needs.
            needs = new List<Position>();
            if (team.TradeBlock.Surplus.Count == 0) {
                Badge badge = new Badge();
                badge.Text = "None";
                stkSurplus.Children.Add(badge);
            }
            else {
                foreach (HLMCore.Model.Needs item in team.TradeBlock.Surplus.OrderByDescending(x => x.Magnetude)) {
                    if (needs.Count(y => y == item.Position) == 0) {
                        Badge badge = new Badge();
                        badge.Text = Conv.ToSpaceCapital(item.ToString(), true);
                        stkSurplus.Children.Add(badge);
                        needs.Add(item.Position);
                    }
                }
            }
        }

        /// <summary>
        /// A long press on the block list opens the card for the player in that row.
        /// </summary>
        private void LongPress_Open(object o) {
            IOnClick controller = (IOnClick)o;

            int rowIndex = Convert.ToInt32(controller.Text);
            int Id = BlockListView.GetId(rowIndex);
            Control.Controller.Push(new PlayerCard(Hockey_Legacy_2.Model.League.GetPlayer(Id, true)));
        }

        /// <summary>
        /// When the trade finder list is open it is popped first, so the notification appears over
        /// this page. The player's current team is passed along with the player.
        /// </summary>
        private void ListView_ItemTapped_Open(object o) {
            if (TradeFinder) {
                TradeFinder = false;
                Control.Controller.Pop();
            }

            IOnClick controller = (IOnClick)o;

            int rowIndex = Convert.ToInt32(controller.Text);
            int Id = BlockListView.GetId(rowIndex);
            Player player = Hockey_Legacy_2.Model.League.GetPlayer(Id, true);
            Team team = player.GetTeam();

            ShowFindTradeNotification(player, team);
        }

        private void UntradeablePress(object o) {
            IOnClick controller = (IOnClick)o;

            int rowIndex = Convert.ToInt32(controller.Text);
            int Id = UntradeableListView.GetId(rowIndex);
            Control.Controller.Push(new PlayerCard(Hockey_Legacy_2.Model.League.GetPlayer(Id, true)));
        }

        /// <summary>
        /// Each time the page appears, the trade finder flag is cleared. When page 1 is active, the
        /// block is redrawn for TeamBlock, or for the user's team if none is set, and the toolbar
        /// colour is refreshed afterwards in every case.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();

            TradeFinder = false;

            if (ActivePage == 1) {
                if (TeamBlock == null)
                    TeamBlock = UserTeam;

                SetTradeBlock(TeamBlock);
                SetGameController();
            }

            Control.Controller.App.SetToolbarColor();
        }
    }
}
