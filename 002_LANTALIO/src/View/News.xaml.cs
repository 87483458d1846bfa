/*
 * Shows a filterable news feed page. News items are loaded, filtered by the selected category
 * badge, turned into rows bound through a code-built data template, and registered with
 * GameControllerArray for controller navigation. Constructor tears down and rebuilds both the list
 * and the badge strip on every filter change. Shoulder buttons cycle through the badges by
 * invoking their Tapped action, which stores the new filter and calls Constructor again. Badge
 * order, the filter numbers in Constructor's filter chain and the text-to-number mapping in Tapped
 * must all stay aligned, and Click routes a row's id and upper-cased type to a detail page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class News : HLMPage
    {
        /// <summary>
        /// Index of the selected badge, from 0 (POPULAR) to 5 (RETIREMENT); it picks both the
        /// filter applied in Constructor and the highlighted badge.
        /// </summary>
        private int ActiveFilter { get; set; }
        /// <summary>
        /// Badges in display order, so an index here equals the filter number; Constructor replaces
        /// this list on each rebuild.
        /// </summary>
        private List<Badge> BagdeList { get; set; }
        public News() : base(true)
        {
            InitializeComponent();
            Render();

            // Both fields are set before Constructor runs, because it reads them; if there is no
            // news at all, Constructor returns early and the list stays empty.
            ActiveFilter = 0;
            BagdeList = new List<Badge>();

            Constructor();

            Shoulder = left =>
            {
                // An empty list means Constructor returned before building badges, so there is
                // nothing to cycle through.
                if (BagdeList.Count == 0)
                {
                    return;
                }

                if (left)
                {
                    ActiveFilter--;

                    // Wraps from the first badge to the last, for example 0 becomes -1, which
                    // becomes 5 with six badges.
                    if (ActiveFilter == -1)
                    {
                        ActiveFilter = BagdeList.Count - 1;
                    }

                    // Tapped calls SetFilter and Constructor, which replaces BagdeList, so the
                    // next line reads the freshly built badge at the same index and scrolls it
                    // into view.
                    BagdeList[ActiveFilter].Tapped.Invoke();
                    BagdeList[ActiveFilter].OnSelectAction?.Invoke();
                }
                else
                {
                    ActiveFilter++;

                    // Wraps from the last badge back to the first, for example 5 becomes 6, which
                    // becomes 0.
                    if (ActiveFilter >= BagdeList.Count)
                    {
                        ActiveFilter = 0;
                    }

                    BagdeList[ActiveFilter].Tapped.Invoke();
                    BagdeList[ActiveFilter].OnSelectAction?.Invoke();
                }
            };

            ButtonX = () =>
            {
                // Matches only the exact type ContractRowItem, so subclasses of it are not matched
                // by this check.
                var con = GameControllerArray.Get();
                if (con != null && con.GetType() == typeof(ContractRowItem))
                {
                    ((ContractRowItem)con).OnLongClick.Invoke();
                }
            };
        }

        private void Constructor()
        {
            // Clears the previous list or "Nothing yet" view so that rebuilding after a filter
            // change does not stack content.
            layout.Children.Clear();

            // RecycleElement reuses cells built by GetTemplate, so every cell value must come from
            // bindings rather than being set per row.
            var listView = new CustomListView(ListViewCachingStrategy.RecycleElement);
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.RowHeight = 125;
            listView.Footer = "";
            listView.BackgroundColor = Theme.ContentColor;

            var rows = new ObservableCollection<NewsRowItem>();

            var rawNews = Hockey_Legacy_2.Model.News.GetNews().ToList();

            // Checked before filtering, so a filter that matches nothing still builds the badges
            // and shows an empty list instead of the placeholder.
            if (rawNews.Count == 0)
            {
                LayoutFactory.GetNothingYet(layout, "Nothing yet!");
                return;
            }

            // Reverses the order returned by GetNews, so its last item is shown first.
            rawNews.Reverse();

            // Any ActiveFilter value outside 0 to 5 falls through every branch and leaves the list
            // unfiltered.
            if (ActiveFilter == 0)
            {
                rawNews = rawNews.Where(x => x.Popular).ToList();
            }
            else if (ActiveFilter == 1)
            {
                rawNews = rawNews.Where(x => x.Type == NewsType.Trade).ToList();
            }
            else if (ActiveFilter == 2)
            {
                rawNews = rawNews.Where(x => x.Type == NewsType.Contract).ToList();
            }
            else if (ActiveFilter == 3)
            {
                rawNews = rawNews.Where(x => x.Type == NewsType.Injury).ToList();
            }
            else if (ActiveFilter == 4)
            {
                rawNews = rawNews.Where(x => x.Type == NewsType.Staff).ToList();
            }
            else if (ActiveFilter == 5)
            {
                rawNews = rawNews.Where(x => x.Type == NewsType.Retirement).ToList();
            }

            foreach (var x in rawNews)
            {
                // Types not handled below keep an empty color string.
                var bgcolor = "";
                if (x.Type == NewsType.Retirement)
                {
                    bgcolor = "#33b5e5";
                }
                else if (x.Type == NewsType.Trade)
                {
                    bgcolor = "#00c851";
                }
                else if (x.Type == NewsType.Contract)
                {
                    bgcolor = "#ff3547";
                }
                else if (x.Type == NewsType.Injury)
                {
                    bgcolor = "#FF5722";
                }
                else if (x.Type == NewsType.Staff)
                {
                    bgcolor = Controller.GetHexString(Controller.GetColor(Motivation.Null));
                }

                // Values are passed by position: logo, team color (HLMRed when there is no team),
                // city (null when there is no team), long date, content, upper-cased type, badge
                // color and id.
                var nri = new NewsRowItem(new string[] {
                    Controller.GetTeamLogo(x.Team, ImageSize.Medium),
                    x.Team != null ? Controller.GetHexString(Controller.GetPrimaryColor(x.Team)) : Controller.GetHexString(Controller.Theme.HLMRed),
                    x.Team?.CityName,
                    x.Date.ToLongDateString(),
                    x.Content,
                    x.Type.ToString().ToUpper(),
                    bgcolor,
                    x.Id.ToString() });

                nri.ListView = listView;

                // Both the long click and the click open the same detail page through Click.
                nri.OnLongClick = () =>
                {
                    Click(Convert.ToInt32(nri.Id), nri.Type.ToUpper());
                };
                nri.OnClick = () =>
                {
                    Click(Convert.ToInt32(nri.Id), nri.Type.ToUpper());
                };

                rows.Add(nri);
            }

            // The order here defines each badge's index and must match the filter numbers used
            // above and in Tapped.
            var badges = new List<string>();

            badges.Add("POPULAR");
            badges.Add(NewsType.Trade.ToString().ToUpper());
            badges.Add(NewsType.Contract.ToString().ToUpper());
            badges.Add(NewsType.Injury.ToString().ToUpper());
            badges.Add(NewsType.Staff.ToString().ToUpper());
            badges.Add(NewsType.Retirement.ToString().ToUpper());

            var psk = 0;

            filterLayout.Children.Clear();
            BagdeList = new List<Badge>();

            foreach (var x in badges)
            {
                var badge = new Badge();
                badge.Text = x;
                badge.FontSize = 13;
                badge.CornerRadius = 12;
                badge.Padding = new Thickness(10, 5);

                // psk counts badges as they are created, so only the badge whose position equals
                // ActiveFilter is highlighted.
                if (psk == ActiveFilter)
                {
                    badge.BackgroundColor = Controller.PrimaryColorFromBackground(League.ActiveTeam, Controller.Theme.ContentColor);
                }

                // The closure captures this badge and maps its text back to a filter number;
                // Constructor then rebuilds the page, discarding this badge.
                badge.Tapped = () =>
                {
                    if (badge.Text == "POPULAR")
                        SetFilter(0);
                    else if (badge.Text == "TRADE")
                        SetFilter(1);
                    else if (badge.Text == "CONTRACT")
                        SetFilter(2);
                    else if (badge.Text == "INJURY")
                        SetFilter(3);
                    else if (badge.Text == "STAFF")
                        SetFilter(4);
                    else if (badge.Text == "RETIREMENT")
                        SetFilter(5);

                    Constructor();
                };

                badge.OnSelectAction = () =>
                {
                    // Scrolls the badge strip so the selected badge is visible; the returned task
                    // is not awaited.
                    sv.ScrollToAsync(badge, ScrollToPosition.MakeVisible, true);
                };

                BagdeList.Add(badge);

                filterLayout.Children.Add(badge);

                psk++;
            }

            listView.ItemsSource = rows;
            listView.ItemTemplate = GetTemplate();
            // The handler is attached to the newly created list only, so each rebuild subscribes
            // once on a fresh list.
            listView.ItemTapped += List_ItemTapped;

            layout.Children.Add(listView);

            // Gives each news row its own one-item controller row, so directional input moves from
            // one news item to the next.
            GameControllerArray.ClearRows();

            foreach (var x in rows)
            {
                GameControllerArray.AddRow(new List<IGameController>() { x });
            }

            // Only selects the first item when at least one row exists, since a filter can leave
            // the list empty.
            if (rows.Count > 0)
            {
                GameControllerArray.SetActive(0, 0);
            }
        }

        private void SetFilter(int filter)
        {
            ActiveFilter = filter;
        }

        private void List_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every item comes from the NewsRowItem collection set as
            // ItemsSource.
            var row = (NewsRowItem)e.Item;

            var type = row.Type;
            // Id comes from a number converted to text in Constructor; Convert.ToInt32 throws
            // FormatException on non-numeric text.
            var id = Convert.ToInt32(row.Id);

            Click(id, type);
        }

        private void Click(int id, string type)
        {
            // Types are compared as upper-case strings; any other value, including POPULAR, opens
            // nothing.
            if (type == "TRADE")
            {
                LANTALIO.Control.Controller.Push(new LANTALIO.Lists.TradeHistory(id), true);
            }
            else if (type == "CONTRACT")
            {
                // CONTRACT and INJURY news both open the player's card for that id.
                LANTALIO.Control.Controller.Push(new LANTALIO.View.PlayerCard(League.GetPlayer(id, true), true), true);
            }
            else if (type == "INJURY")
            {
                LANTALIO.Control.Controller.Push(new LANTALIO.View.PlayerCard(League.GetPlayer(id, true), true), true);
            }
            else if (type == "STAFF")
            {
                LANTALIO.Control.Controller.Push(new LANTALIO.View.CoachCard(League.GetCoach(id)), true);
            }
            else if (type == "RETIREMENT")
            {
                // Retirement news opens the Numbers page with 1 and the id.
                LANTALIO.Control.Controller.Push(new LANTALIO.View.Numbers(1, id), true);
            }
        }

        public DataTemplate GetTemplate()
        {
            // The factory runs once per created cell, and every per-row value reaches it through
            // named bindings on the row object.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    CornerRadius = 0,
                    Margin = new Thickness(0, 5),
                    Padding = 5,
                    HasShadow = false,
                    BackgroundColor = Theme.ItemColor
                };
                // Binding paths must match NewsRowItem property names: BorderColor, TeamColor,
                // Logo, City, Date, Type, BadgeColor and Content.
                frame.SetBinding(Frame.BorderColorProperty, new Binding("BorderColor"));


                var mainLayout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Theme.ItemColor,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0
                };

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };

                Grid grid = new Grid()
                {
                    ColumnDefinitions = {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowDefinitions = {
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                    },

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Green
                };

                var image = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 50,
                    WidthRequest = 50
                };

                // A 40 by 40 frame with corner radius 20 draws as a circle behind the team logo.
                var cividFrame = new Frame()
                {
                    HasShadow = false,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Padding = 0,
                    CornerRadius = 20,
                    BackgroundColor = Color.Yellow,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The binding replaces the yellow background with the team color, or HLMRed when
                // the row has no team.
                cividFrame.SetBinding(Frame.BackgroundColorProperty, new Binding("TeamColor"));

                var img = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25,
                    WidthRequest = 25
                };
                img.SetBinding(Image.SourceProperty, new Binding("Logo"));

                cividFrame.Content = img;

                image.Children.Add(cividFrame);

                var infoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                var teamLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Theme.MainTextColor
                };
                teamLabel.SetBinding(Label.TextProperty, new Binding("City"));

                var dateLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Theme.MainTextColor
                };
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));

                infoLayout.Children.Add(teamLabel);
                infoLayout.Children.Add(dateLabel);

                // EndAndExpand pushes the type badge to the right edge of the header row.
                var badgeView = new Badge
                {
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                badgeView.SetBinding(Badge.TextProperty, new Binding("Type"));
                // A row whose type has no assigned color gets an empty BadgeColor string here.
                badgeView.SetBinding(Badge.BackgroundColorProperty, new Binding("BadgeColor"));

                contentLayout.Children.Add(image);
                contentLayout.Children.Add(infoLayout);
                contentLayout.Children.Add(badgeView);

                // The left padding of 10 indents the news text under the header.
                var textLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(10, 0, 0, 0)
                };

                var content = new Label
                {
                    FontSize = 13,
                    TextColor = Theme.MainTextColor
                };
                content.SetBinding(Label.TextProperty, new Binding("Content"));
                textLayout.Children.Add(content);

                mainLayout.Children.Add(contentLayout);
                mainLayout.Children.Add(textLayout);

                var lv = new CustomViewCell();

                frame.Content = mainLayout;

                lv.View = frame;


                return lv;
            });
        }

        /// <summary>
        /// Only the page background follows the theme here; row colors are read from Theme when the
        /// template builds each cell.
        /// </summary>
        public override void SetColors()
        {
            mainContent.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            // The title is set on the page and also passed to Controller.SetTitle.
            Title = "News";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        { }
        public override void SetGestures()
        { }
        public override void SetToolbar()
        { }
    }
}
