/*
 * Builds the watchlist page, which shows every player in League.WatchList as a sortable table and
 * lets the user open a player card or clear the list. The constructor calls Constructor, which
 * fills listContainer and creates Listview. It then calls SetGameController, which wires
 * controller input to that list only while the clear button is visible. Tapping or long-pressing a
 * row turns the row's number into a player ID through Listview, then opens a rookie or player
 * card. Clearing empties the league's list and rebuilds the page, which then shows the empty
 * placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Watchlist : HLMPage
	{
        /// <summary>
        /// Stays null when the watchlist is empty, because Constructor returns before creating it.
        /// </summary>
        private DataListView Listview { get; set; }
        
		/// <summary>
		/// Render runs before Constructor, and Constructor fills listContainer and sets btnClear's
		/// visibility. SetGameController then depends on both.
		/// </summary>
		public Watchlist() : base(true)
		{
			InitializeComponent ();
			Render ();
            Constructor();
            SetGameController();
		}

        

        /// <summary>
        /// The list navigation, the X button, the trigger and the thumb stick are attached only
        /// while btnClear is visible. Constructor hides the button exactly when no list was built,
        /// so Listview is not used while null.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.AddRow(new List<IGameController> { btnClear });
            if (btnClear.IsVisible)
            {
                GameControllerArray.SetActive(btnClear);
                GameControllerArray.ScrollView = Listview.ScrollView;
                GameControllerArray.AddListview(Listview, true);

                ButtonX = () =>
                {
                    IGameController obj = GameControllerArray.Get();
                    // Comparing with GetType() matches only objects whose runtime type is exactly
                    // RowItem, not subclasses.
                    if (obj?.GetType() == typeof(RowItem))
                    {
                        ((RowItem)obj).OnLongClick();
                    }
                };

                // The trigger's direction argument is ignored; it only clicks the secondary
                // selection when that selection is exactly a CustomLabel.
                Trigger = (left) =>
                {
                    IGameController obj2 = GameControllerArray.SecondaryGet();
                    if (obj2?.GetType() == typeof(CustomLabel))
                    {
                        ((CustomLabel)obj2).OnClick();
                    }
                };

                LeftThumbStick = (x, y) =>
                {
                    LayoutFactory.ScrollViewScrollX(Listview, listContainer, x); 
                };

            }
        }

        /// <summary>
        /// Rebuilds the page from League.WatchList each time it is called, so it also serves as the
        /// refresh after clearing.
        /// </summary>
        private void Constructor()
        {
            listContainer.Children.Clear();
            // An empty watchlist shows the placeholder, hides the clear button and drops the
            // controller's active item.
            if (League.WatchList.Count == 0)
            {
                LayoutFactory.GetNothingYet(listContainer, "Nothing yet!");
                btnClear.IsVisible = false;
                GameControllerArray.ClearActive();
                return;
            }

            List<string[]> rowArray = new List<string[]>();
            List<string[]> imageArray = new List<string[]>();
            List<int> rowId = new List<int>();
            List<Color[]> colorArray = new List<Color[]>();
            List<FontAttributes[]> fontAttributeArray = new List<FontAttributes[]>();
            List<Color[]> textColorArray = new List<Color[]>();

            // There are seven columns; index 2 holds the team logo, and index 6 (potential) is the
            // one given colour and bold styling below.
            string[] headerRow = { "", "NAME", "TEAM", "AGE", "POS", "OVR", "POTENTIAL" };

            // A running row index written into column 0. The tap handlers later parse it back to
            // find the player ID.
            int number = 0;
            foreach (Player p in League.WatchList)
            {
                Team t = p.GetTeam();
                bool isRookie = false;

                // The team column falls back in order. A player with a team shows its short city.
                // A rookie shows nothing. A player that League.GetPlayer finds without a team
                // shows "FA". Anyone else keeps "R".
                string teamText = "R";
                if (t != null)
                {
                    teamText = t.ShortCity;
                }
                else if( p?.GetType() == typeof(Rookie))
                {
                    teamText = "";
                    isRookie = true;
                }
                else if( League.GetPlayer(p.ID, false) != null )
                {
                    teamText = "FA";
                }

                // For rookies, the raw Position value is used and the overall and potential cells
                // are left blank.
                rowArray.Add(new string[] {
                    number.ToString(),
                    " " + p.ShortFirstName + p.LastName,
                    teamText,
                    p.Age.ToString(),
                    isRookie ? p.Position.ToString() : p.GetPositionString(),
                    isRookie ? "" : p.Overall.ToString(),
                    isRookie ? "" : p.GetPotentialString()
                });

                rowId.Add(p.ID);
                // The logo is placed only in column 2, matching the TEAM header; the other cells
                // get empty image names.
                imageArray.Add(new string[] { "", "", Controller.GetTeamLogo(p.GetTeam(), ImageSize.Small, false), "", "", "", ""});

                Color[] colors = LayoutFactory.GenerateColorArray(headerRow.Length);
                if (!isRookie)
                {
                    // Non-rookies get column 6 tinted by Motivation; rookies keep the generated
                    // default colour.
                    colors[6] = Controller.GetColor(p.Motivation);
                }
                
                FontAttributes[] fontAttributes = LayoutFactory.GenerateFontAttributeArray(headerRow.Length, FontAttributes.None);
                Color[] textColors = LayoutFactory.GenerateTextColorArray(headerRow.Length);
                fontAttributes[6] = FontAttributes.Bold;
                if (!isRookie)
                {
                    textColors[6] = Controller.GetColor(p.Motivation);
                }


                fontAttributeArray.Add(fontAttributes);
                textColorArray.Add(textColors);
                colorArray.Add(colors);
                number++;
            }

            if (rowArray.Count > 0)
            {
                Listview = new DataListView(rowArray, 
                    headerRow, 
                    Theme.RowColor, 
                    Theme.AlternateRowColor, 
                    ListViewCachingStrategy.RecycleElement);
                // Column 0 has width 0, so the row index is kept for lookups but not shown.
                Listview.Width = new int[] {
                    0,
                    Controller.GetListWidth(ListWidth.Name),
                    Controller.GetListWidth(ListWidth.TripleStat),
                    Controller.GetListWidth(ListWidth.DoubleStat),
                    Controller.GetListWidth(ListWidth.Position),
                    Controller.GetListWidth(ListWidth.DoubleStat),
                    Controller.GetListWidth(ListWidth.Potential)
                };

                Listview.TextAlignment = new TextAlignment[] {
                    TextAlignment.Center,
                    TextAlignment.Start,
                    TextAlignment.Start,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center
                };

                Listview.SetId(rowId);
                Listview.AddImages(imageArray);
                // Detailed lists show the motivation colours as badges. Otherwise the same colours
                // go into the text of column 6, together with the bold attribute.
                if (League.GameConfig.DetailedList)
                {
                    Listview.AddBadge(colorArray);
                }
                else
                {
                    Listview.TextColor = textColorArray;
                    Listview.FontAttributes = fontAttributeArray;

                }

                Listview.LongPress = LongPress;
                Listview.Press = ListView_ItemTapped;

                Listview.SetInformations(new List<string> { "", "Name", "Team", "Age", "Position", "Overall", "Potential" });

                Listview.Build();

                listContainer.Children.Add(Listview);
                // Each header from 1 to 6 sorts its own column with a mode suited to its contents.
                // Column 0 has no sort handler.
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.ShortName, 1);
                }, 1);
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.Text, 2);
                }, 2);
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.Number, 3);
                }, 3);
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.Text, 4);
                }, 4);
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.Number, 5);
                }, 5);
                Listview.AddHeaderClick(() =>
                {
                    Listview.OrderBy(Order.Potential, 6);
                }, 6);

            }

            SetGameController();
        }

        /// <summary>
        /// The clicked item's Text is converted to an integer and passed to Listview.GetId to get
        /// the player ID. Convert.ToInt32 throws if that Text is not numeric.
        /// </summary>
        private void ListView_ItemTapped(Object o)
        {
            int id = Convert.ToInt32(((IOnClick)o).Text);
            Player p = League.GetPlayer(Listview.GetId(id), true);
            // A null result means League.GetPlayer could not find the watched player, so only an
            // error notification is shown.
            if(p == null)
            {
                PopupNavigation.Instance.PushAsync(new Notification("Player unavailable", NotificationType.Error));
            }
            else
            {
                if (p?.GetType() == typeof(Rookie))
                {
                    Controller.Push(new RookieCard((Rookie)p), true);
                }
                else
                {
                    Controller.Push(new PlayerCard(p, true), true);
                }
            }
            
        }

        /// <summary>
        /// Behaves exactly like a tap: a long press also opens the rookie or player card.
        /// </summary>
        private void LongPress(Object o)
        {
            int id = Convert.ToInt32(((IOnClick)o).Text);
            Player p = League.GetPlayer(Listview.GetId(id), true);
            if (p == null)
            {
                PopupNavigation.Instance.PushAsync(new Notification("Player unavailable", NotificationType.Error));
            }
            else
            {
                if (p?.GetType() == typeof(Rookie))
                {
                    Controller.Push(new RookieCard((Rookie)p), true);
                }
                else
                {
                    Controller.Push(new PlayerCard(p, true), true);
                }
            }
        }


        public override void SetColors()
        {
            sk.BackgroundColor = Theme.ContentColor;
            btnClear.BackgroundColor = Controller.GetPrimaryColor(UserTeam);
        }

        public override void SetText()
        {
            Title = "Watchlist";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            btnClear.OnClick = BtnClear_Clicked;
        }

        /// <summary>
        /// After the list is emptied, Constructor takes its empty branch, shows "Nothing yet!" and
        /// hides this button.
        /// </summary>
        private void BtnClear_Clicked()
        {
            League.WatchList.Clear();
            Constructor();
        }

        public override void SetToolbar()
		{
			// The watchlist page has no toolbar items.
			Toolbar = new List<ToolbarItem>();

		}

      


	}





	public partial class TradeView: ContentPage
    {
        public TradeView()
        {
        }
    }
}
