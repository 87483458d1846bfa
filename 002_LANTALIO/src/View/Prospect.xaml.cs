/*
 * Builds the Prospects page, which lists the rookies whose draft eligibility equals the current
 * league year, ranked by scout points from highest to lowest. The constructor fills parallel
 * per-row lists (cell text, flag images, IDs, badge colours, text colours and font attributes) and
 * hands them to a DataListView. It then wires taps, long presses, header sorting and
 * game-controller input to that list. Selecting a row turns the item's Text into a zero-based
 * index into the stored ID list and opens a RookieCard for that rookie. When no rookie is
 * eligible, a "Nothing yet!" placeholder replaces the list and no handlers are wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hockey_Legacy_2.Model;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Prospect : HLMPage
    {

        /// <summary>
        /// Assigned only in the branch with eligible rookies, which is also the only branch that
        /// wires the handlers and controller code that use it.
        /// </summary>
        private DataListView Listview { get; set; }

        public Prospect() : base(true)
        {
            InitializeComponent();
            Render();
            // Uses the same eligibility filter as the loop below, so the list is built only when
            // it will have at least one row.
            if (League.RookieList.Count(x => x.DraftEligibility == League.Year) > 0)
            {
                // These lists run in parallel, with one entry per rookie in display order, so
                // element i of each describes the same row.
                var data = new List<string[]>();
                var images = new List<string[]>();
                var id = new List<int>();
                var badgeColors = new List<Color[]>();
                var badgeTextColors = new List<Color[]>();
                var fontAttributes = new List<FontAttributes[]>();
                var textColors = new List<Color[]>();
                // Ten columns; the hard-coded index 8 used below is the POT column.
                var header = new[] { "#", "NAME", "NAT", "POS", "PROJ", "TYPE", "OFF", "DEF", "POT", "POVR" };
#pragma warning disable MA0008
                // Starts at 1 and is shown in the "#" column as the rank.
                int index = 1;
                foreach (var player in League.RookieList.Where(x => x.DraftEligibility == League.Year).OrderByDescending(x => x.PointScout))
                {
                    // A visibility value of -1 leaves the cell blank; below tier 4 a ten-point
                    // range is shown (OffenseRange 60 gives "60-70"), otherwise the exact value.
                    var offenseString = player.VisibleOffense == -1 ? "" : player.Tier < 4 ? player.OffenseRange + "-" + (player.OffenseRange + 10) : player.OOffense.ToString();
                    var playerTypeString = player.VisiblePlayerType == -1 ? "" : player.PlayerType.ToString();
                    var defenseString = player.VisibleDefense == -1 ? "" : player.Tier < 4 ? player.DefenseRange + "-" + (player.DefenseRange + 10) : player.ODefense.ToString();
                    var projectionString = player.VisibleProjectionOverall == -1 ? "" : player.VisibleProjectionOverall.ToString();
                    // Handedness is folded into the position text only when it is visible.
                    var positionText = player.VisibleHandeness == -1 ? player.Position.ToString() : player.GetPositionString();
        
                    // The NAT cell stays empty because its flag is supplied as an image at the
                    // same column index. POT shows "???" when motivation is visible and a single
                    // space when it is not.
                    data.Add(new[] { (index++).ToString(), player.ShortFirstName + player.LastName, "", positionText, player.DraftClass.ToString(), playerTypeString, offenseString, defenseString, player.VisibleMotivation == -1 ? " " : "???", projectionString });
                    id.Add(player.ID);
                    images.Add(new[] { "", "", Controller.GetFlag(player.Country, ImageSize.Small), "", "", "", "", "",  "", "" });

                    // When motivation is visible, the POT badge takes the motivation colour with
                    // white text; otherwise the badge is transparent with black text.
                    var badgeColor = LayoutFactory.GenerateColorArray(header.Length);
                    if (player.VisibleMotivation != -1)
                    {
                        badgeColor[8] = Controller.GetColor(player.Motivation);
                        badgeColors.Add(badgeColor);
                        badgeTextColors.Add( new[] { Color.Transparent,  Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.White, Color.Transparent });
                    }
                    else
                    {
                        badgeColor[8] = Color.Transparent;
                        badgeColors.Add(badgeColor);
                        badgeTextColors.Add(new[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent, Color.Black, Color.Transparent });
                    }


                    // In plain mode, POT text is bold and takes the badge colour, so hidden
                    // motivation produces transparent text.
                    var fontAttributeArray = LayoutFactory.GenerateFontAttributeArray(header.Length);
                    var textColorArray = LayoutFactory.GenerateTextColorArray(header.Length);
                    fontAttributeArray[8] = FontAttributes.Bold;
                    textColorArray[8] = badgeColor[8];

                    fontAttributes.Add(fontAttributeArray);
                    textColors.Add(textColorArray);
#pragma warning restore MA0008
                }

                // The Width and TextAlignment arrays each have ten entries, one per header column.
                Listview = new DataListView(data, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
                {
                    Width = new[]
                    {
                        Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.SingleStat),
                        Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat),
                        Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Status), Controller.GetListWidth(ListWidth.DoubleStat)
                    },
                    TextAlignment = new[]
                    {
                        TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center
                    }
                };
                Listview.AddImages(images);
                Listview.SetInformations(new List<string> { "Rank", "Name", "Nationality", "Position", "Projection", "Type", "Offense", "Defense", "Projected Overall" });
                Listview.SetId(id);
                // Detailed mode shows coloured badges; otherwise the prepared text colours and
                // font attributes are used.
                if (League.GameConfig.DetailedList)
                {
                    Listview.AddBadge(badgeColors);
                    Listview.AddBadgeTextColor(badgeTextColors);
                }
                else
                {
                    Listview.TextColor = textColors;
                    Listview.FontAttributes = fontAttributes;
                }

                Listview.LongPress = LongPress;
                Listview.Press = ListView_ItemTapped;
                // Build runs after all data and handlers are set. Sort handlers are then added to
                // every column except NAT (2), and only OFF's neighbour DEF (7) sorts descending.
                Listview.Build();
                listContainer.Children.Add(Listview);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 0); }, 0);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.ShortName, 1); }, 1);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 3); }, 3);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.DraftTier, 4);}, 4);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 5); }, 5);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Text, 6); }, 6);
                Listview.AddHeaderClick(() => { Listview.OrderByDescending(Order.Text, 7); }, 7);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Potential, 8); }, 8);
                Listview.AddHeaderClick(() => { Listview.OrderBy(Order.Number, 9); }, 9);
                SetGameController();
            }
            else
            {
	            LayoutFactory.GetNothingYet(listContainer, "Nothing yet!");
            }
        }

        /// <summary>
        /// Registers the list for controller navigation. X long-clicks the current row, the trigger
        /// clicks the secondary label, and the left stick scrolls horizontally. The exact type
        /// checks mean subclasses of RowItem or CustomLabel are ignored.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = Listview.ScrollView;
            GameControllerArray.AddListview(Listview, true);
            ButtonX = () =>
            {
                var item = GameControllerArray.Get();
                if (item != null && item.GetType() == typeof(RowItem))
                {
                    ((RowItem)item).OnLongClick();
                }
            };
            Trigger = left =>
            {
                var label = GameControllerArray.SecondaryGet();
                if (label != null && label.GetType() == typeof(CustomLabel))
                {
                    ((CustomLabel)label).OnClick();
                }
            };
            LeftThumbStick = (x,y)=>
            {
                LayoutFactory.ScrollViewScrollX(Listview, listContainer, x);
            };
        }
        /// <summary>
        /// Converts the clicked item's Text to an integer and subtracts one, so an item with Text
        /// "3" reads ID slot 2.
        /// </summary>
        private void ListView_ItemTapped(object o)
        {
            int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new RookieCard(League.GetRookie(Listview.GetId(index))), true);
        }

        /// <summary>
        /// Behaves the same as a tap, opening the same RookieCard.
        /// </summary>
        void LongPress(object o)
        {
            int index = Convert.ToInt32(((IOnClick)o).Text) - 1;
            Controller.Push(new RookieCard(League.GetRookie(Listview.GetId(index))), true);
        }


        /// <summary>
        /// Only the stk container background follows the theme.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }
        public override void SetText()
        {
            // Sets the page title and passes the same string to the controller's title.
            Title = "Prospects";
            Controller.SetTitle(Title);
        }
        /// <summary>
        /// These overrides add nothing for this page.
        /// </summary>
        public override void SetImages() { }

        public override void SetGestures() { }

        public override void SetToolbar() { }
    }
}
