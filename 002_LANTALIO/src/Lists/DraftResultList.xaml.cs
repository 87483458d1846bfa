/*
 * Shows a draft board as a seven-column table (rank, team, name, position, type, overall,
 * potential) built from one of three sources: a draft with its picks, teams paired by index with a
 * player array, or a fantasy draft laid out round by round. Each constructor fills parallel
 * per-row lists (cells, ids, logo paths, colours, fonts), hands them to a DataListView, adds it to
 * the page and creates a filter sheet that calls back into Filter. SetGameController then binds
 * controller input to that list. Filter matches rows by the team-logo path stored in the second
 * image column.
 */
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DraftResultList : HLMPage
    {
        /// <summary>
        /// The table built by whichever constructor ran; Filter and the controller callbacks both
        /// act on it, so it must be set before SetGameController is called.
        /// </summary>
        private DataListView ListView { get; set; }

        private Draft TheDraft { get; set; }

        private List<Pick> DraftPickList { get; set; }

        /// <summary>
        /// Built once per page and reused each time the Filter toolbar item is tapped.
        /// </summary>
        private BottomSheet FilterBottom { get; set; }

        /// <summary>
        /// Pairs picks with rookies by position alone: the nth pick shows TheDraft.RookieList[n],
        /// so the two lists must be in the same order.
        /// </summary>
        public DraftResultList(Draft draft, List<Pick> picks) : base(false)
        {
            InitializeComponent();

            Render();

            DraftPickList = picks;
            TheDraft = draft;

            var items = new List<string[]>();
            var ids = new List<int>();
            var pictures = new List<string[]>();
            var colors = new List<Color[]>();
            var labels = new string[] { "#", "TEAM", "NAME", "POS", "TYPE", "OVR", "POT" };
            var fonts = new List<FontAttributes[]>();
            var textColors = new List<Color[]>();
            // Index into RookieList that advances in step with the pick loop.
            var rook = 0;

            foreach (var dPick in DraftPickList)
            {
                var theTeam = League.GetTeam(dPick.Owner);
                // One colour per column; only index 6 (potential) is changed, so the other cells
                // keep the generated defaults.
                var temp = LayoutFactory.GenerateColorArray(labels.Length);
                if(rook < TheDraft.RookieList.Count)
                {
                    var theRookie = TheDraft.RookieList[rook];
                    items.Add(new string[] {dPick.Total.ToString(), theTeam.ShortCity, theRookie.ShortName, theRookie.GetPositionString(),
                        theRookie.PlayerType.ToString(), theRookie.Overall.ToString(), theRookie.GetPotentialString()});
                    // The motivation colour is stored once here and later used either as a badge
                    // colour or as the potential column's text colour, depending on DetailedList.
                    temp[6] = Controller.GetColor(theRookie.Motivation);
                    ids.Add(theRookie.ID);
                }
                else
                {
                    // Picks beyond the rookie list still get a row showing rank and team, with an
                    // id of -1 to mark that no player is attached.
                    items.Add(new string[] { dPick.Total.ToString(), theTeam.ShortCity, "", "", "", "", "" });
                    temp[6] = Color.Transparent;
                    ids.Add(-1);
                }
                var tempFont = LayoutFactory.GenerateFontAttributeArray(labels.Length, FontAttributes.None);
                var tempColor = LayoutFactory.GenerateTextColorArray(labels.Length);
                tempFont[6] = FontAttributes.Bold;
                tempColor[6] = temp[6];
                fonts.Add(tempFont);
                textColors.Add(tempColor);
                colors.Add(temp);
                // Only the team column carries an image. Column 0 is always an empty string, which
                // Filter relies on for its "ALL" case.
                pictures.Add(new string[] { "", Controller.GetTeamLogo(theTeam, ImageSize.Small, false), "", "", "", "", "" });
                rook++;
            }

            // Width and TextAlignment arrays are positional and must stay in the same order and
            // length as labels (seven entries).
            ListView = new DataListView(items, labels, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RetainElement)
            {
                Width = new int[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential),
                    Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position),
                    Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential)},
                TextAlignment = new TextAlignment[] {  TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center }
            };
            ListView.AddImages(pictures);
            ListView.SetInformations(new List<string>{ "Rank", "Team", "Name", "Position",
                            "Player type", "Overall", "Potential"});
            // Ids line up with rows by index, so items, pictures, colours and ids must all be
            // appended in the same iteration.
            ListView.SetId(ids);

            // The badge colours and the text colour/bold settings are two ways of showing the same
            // per-row colour; only one of them is applied.
            if(League.GameConfig.DetailedList)
            {
                ListView.AddBadge(colors);
            }
            else
            {
                ListView.TextColor = textColors;
                ListView.FontAttributes = fonts;
            }

            // Build runs after every option is set, so any new setting must be assigned above this
            // call.
            ListView.Build();

            listContainer.Children.Add(ListView);

            // Filter is passed as the callback for the sheet's choices.
            FilterBottom = new BottomSheet(LayoutFactory.GetDraftResultFilter(Filter));

            SetGameController();
        }

        /// <summary>
        /// Rows follow teams, and players is read at the same index, so players needs at least
        /// teams.Count entries. A null entry gives a blank row with id -1. The rank is simply the
        /// position plus one.
        /// </summary>
        public DraftResultList(List<Team> teams, Player[] players) : base(false)
        {
            InitializeComponent();

            Render();

            var ids = new List<int>();
            var items = new List<string[]>();
            var pictures = new List<string[]>();
            var colors = new List<Color[]>();
            var labels = new string[] { "#", "TEAM", "NAME", "POS", "TYPE", "OVR", "POT" };
            var fonts = new List<FontAttributes[]>();
            var textColors = new List<Color[]>();

            int count = 0;
            foreach (var dPick in teams)
            {
                var temp = LayoutFactory.GenerateColorArray(labels.Length);
                if(players[count] != null)
                {
                    var theRookie = players[count];
                    // The displayed name is the short first name concatenated directly with the
                    // last name.
                    items.Add(new string[] {  (count + 1).ToString(), dPick.ShortCity, theRookie.ShortFirstName + theRookie.LastName, theRookie.GetPositionString(),
                        theRookie.PlayerType.ToString(), theRookie.Overall.ToString(), theRookie.GetPotentialString()});
                    temp[6] = Controller.GetColor(theRookie.Motivation);
                    ids.Add(theRookie.ID);
                }
                else
                {
                    items.Add(new string[] { (count + 1).ToString(), dPick.ShortCity, "", "", "", "", "" });
                    temp[6] = Color.Transparent;
                    ids.Add(-1);
                }
                
                var tempFont = LayoutFactory.GenerateFontAttributeArray(labels.Length, FontAttributes.None);
                var tempColor = LayoutFactory.GenerateTextColorArray(labels.Length);
                tempFont[6] = FontAttributes.Bold;
                tempColor[6] = temp[6];
                fonts.Add(tempFont);
                textColors.Add(tempColor);
                colors.Add(temp);
                pictures.Add(new string[] { "", Controller.GetTeamLogo(dPick, ImageSize.Small, false), "", "", "", "", "" });
                count++;
            }

            ListView = new DataListView(items, labels, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RetainElement)
            {
                Width = new int[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential),
                    Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position),
                    Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential)},
                TextAlignment = new TextAlignment[] {  TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center }
            };
            ListView.AddImages(pictures);
            ListView.SetInformations(new List<string>{ "Rank", "Team", "Name", "Position",
                            "Player type", "Overall", "Potential"});
            ListView.SetId(ids);

            if (League.GameConfig.DetailedList)
            {
                ListView.AddBadge(colors);
            }
            else
            {
                ListView.TextColor = textColors;
                ListView.FontAttributes = fonts;
            }

            ListView.Build();

            listContainer.Children.Add(ListView);

            FilterBottom = new BottomSheet(LayoutFactory.GetDraftResultFilter(Filter));

            SetGameController();
        }

        /// <summary>
        /// Rows are generated for 30 rounds over OriginalOrder. Overall pick n (zero-based) shows
        /// Selected[n] when that many players have been chosen, so rank n+1 and the selection index
        /// always agree.
        /// </summary>
        public DraftResultList(HLMCore.Model.FantasyDraft fantasyDraft) : base(false)
        {
            InitializeComponent();

            Render();

            var ids = new List<int>();
            var items = new List<string[]>();
            var pictures = new List<string[]>();
            var colors = new List<Color[]>();
            var labels = new string[] { "#", "TEAM", "NAME", "POS", "TYPE", "OVR", "POT" };
            var fonts = new List<FontAttributes[]>();
            var textColors = new List<Color[]>();

            var count = 0;
            var teams = fantasyDraft.OriginalOrder;
            // With T teams, this produces 30 × T rows. For 4 teams, that is 120 rows ranked 1 to
            // 120.
            for (var i = 0; i < 30; i++)
            {
                foreach (var dPick in teams)
                {
                    var temp = LayoutFactory.GenerateColorArray(labels.Length);
                    // Picks not yet made still appear as placeholder rows, so the board shows the
                    // full schedule from the start.
                    if (count < fantasyDraft.Selected.Count())
                    {
                        var theRookie = fantasyDraft.Selected[count];
                        items.Add(new string[] { (count + 1).ToString(), dPick.ShortCity, theRookie.ShortFirstName + theRookie.LastName, theRookie.GetPositionString(),
                        theRookie.PlayerType.ToString(), theRookie.Overall.ToString(), theRookie.GetPotentialString()});
                        temp[6] = Controller.GetColor(theRookie.Motivation);
                        ids.Add(theRookie.ID);
                    }
                    else
                    {
                        items.Add(new string[] { (count + 1).ToString(), dPick.ShortCity, "", "", "", "", "" });
                        temp[6] = Color.Transparent;
                        ids.Add(-1);
                    }

                    var tempFont = LayoutFactory.GenerateFontAttributeArray(labels.Length, FontAttributes.None);
                    var tempColor = LayoutFactory.GenerateTextColorArray(labels.Length);
                    tempFont[6] = FontAttributes.Bold;
                    tempColor[6] = temp[6];
                    fonts.Add(tempFont);
                    textColors.Add(tempColor);
                    colors.Add(temp);
                    pictures.Add(new string[] { "", Controller.GetTeamLogo(dPick, ImageSize.Small, false), "", "", "", "", "" });
                    count++;
                }
                // When OriginalOrder is a List, Reverse flips it in place, so the next round walks
                // the teams in the opposite direction. With teams A, B, C, the rows run A, B, C,
                // then C, B, A. Because 30 is even, the list ends back in its starting order.
                teams.Reverse();
            }
            
            ListView = new DataListView(items, labels, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RetainElement)
            {
                Width = new int[] { Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential),
                    Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position),
                    Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Potential)},
                TextAlignment = new TextAlignment[] {  TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center }
            };
            ListView.AddImages(pictures);
            ListView.SetInformations(new List<string>{ "Rank", "Team", "Name", "Position",
                            "Player type", "Overall", "Potential"});
            ListView.SetId(ids);

            if (League.GameConfig.DetailedList)
            {
                ListView.AddBadge(colors);
            }
            else
            {
                ListView.TextColor = textColors;
                ListView.FontAttributes = fonts;
            }

            ListView.Build();

            listContainer.Children.Add(ListView);

            FilterBottom = new BottomSheet(LayoutFactory.GetDraftResultFilter(Filter));

            SetGameController();
        }

        /// <summary>
        /// Binds gamepad input to the table. The scroll view is assigned before the list is
        /// registered so that focus movement can scroll it.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = ListView.ScrollView;

            GameControllerArray.AddListview(ListView, true);

            ButtonX = () =>
            {
                var temp = GameControllerArray.Get();
                // The type comparison is exact, so only an object whose runtime type is RowItem
                // gets the long-click; subclasses are ignored.
                if (temp != null && temp.GetType() == typeof(RowItem))
                {
                    ((RowItem)temp).OnLongClick();
                }
            };
            // The left flag is not read, so either trigger fires the click on the secondary
            // selection when it is a CustomLabel.
            Trigger = (left) =>
            {
                var temp = GameControllerArray.SecondaryGet();
                if (temp != null && temp.GetType() == typeof(CustomLabel))
                {
                    ((CustomLabel)temp).OnClick?.Invoke();
                }
            };
            // Only the horizontal axis is used; it scrolls the wide table sideways inside
            // listContainer.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScrollX(ListView, listContainer, x);
            };
        }


        /// <summary>
        /// Only the stack background follows the theme; the row colours come from Theme when the
        /// list is built.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }

        /// <summary>
        /// Sets the page title and also passes it to Controller.
        /// </summary>
        public void SetTitle()
        {
            Title = "Draft Board";
            Controller.SetTitle(Title);
        }

        /// <summary>
        /// The page has no other text to set, so the title is all that is refreshed.
        /// </summary>
        public override void SetText()
        {
            SetTitle();
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        /// <summary>
        /// InitToolbar runs first, and the Filter item is added after it.
        /// </summary>
        public override void SetToolbar()
        {
            InitToolbar();

            // The button pushes the sheet that was created in the constructor rather than a new
            // one.
            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(FilterBottom);
            });
        }

        /// <summary>
        /// "ALL" keeps every row because column 0's image is always an empty string. Any other
        /// value is treated as a CityName. First throws when no team matches, and rows are then
        /// kept when their logo path equals that team's small logo, computed with the same
        /// arguments the constructors used. Teams that share a logo path would therefore be shown
        /// together.
        /// </summary>
        private void Filter(string teamName)
        {
            if(teamName == "ALL")
            {
                ListView.FilterBy(x => x.Images[0] == "");
                return;
            }

            var name = League.TeamList.First(x => x.CityName == teamName);
            var logoPath = Controller.GetTeamLogo(name, ImageSize.Small, false);

            ListView.FilterBy(x => x.Images[1] == logoPath);
        }
    }
}
