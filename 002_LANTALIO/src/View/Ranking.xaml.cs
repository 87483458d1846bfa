/*
 * Builds a "Rankings" page that stacks preview cards under "Teams" and "Players" headings. Each
 * card shows the top five of a sorted list and, when chosen, opens a full sortable table. Build
 * sorts the league data, and for each sorted list calls CreateRanking with one of the
 * Set...Ranking methods, which formats the table. Touch and game-controller navigation reach the
 * same open action, because each card is added as its own row of GameControllerArray before the
 * first cell is made active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using LANTALIO.Control;

namespace LANTALIO.View
{
    public partial class Ranking : HLMPage
    {
        public Ranking() : base( true )
        {
            // The XAML controls (container, xLayout, svstk) must exist before Render and Build use
            // them, so InitializeComponent comes first.
            InitializeComponent();
            Render();

            // Build runs once here, after Render, and fills container with the heading blocks and
            // ranking cards.
            Build();
        }

        /// <summary>
        /// Connects gamepad input to the page: the page's ScrollView is xLayout, and only the
        /// vertical value of the left stick is passed to ScrollViewScroll, so horizontal stick
        /// motion does not scroll.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ScrollView = xLayout;
            LeftThumbStick = (x, y) => LayoutFactory.ScrollViewScroll( xLayout, svstk, y );
        }

        private void Build()
        {
            // Clearing first means that calling Build again replaces the cards instead of adding a
            // second copy.
            container.Children.Clear();

            // This must run before any CreateRanking call, because each call adds a row to
            // GameControllerArray and the final SetActive(0, 0) relies on those rows.
            SetGameController();

            Block block = new Block();
            block.Text = "Teams";
            container.Children.Add(block);

            // Teams are sorted first by how many trophies in their TrophyList have ShortDesc "LC",
            // and then by Overall to break ties. For example, two teams with one such trophy each
            // are ordered by their higher Overall.
            List<Team> teams = League.TeamList.OrderByDescending( x => x.TrophyList.Count( y => y.ShortDesc == "LC" ) ).ThenByDescending( x => x.Overall ).ToList();
            CreateRanking( "Team Ranking", teams, SetTeamsRankingList );

            // Each card gets its own freshly sorted copy of League.TeamList, so sorting one list
            // does not change the others.
            teams = League.TeamList.OrderByDescending( x => x.TradePower ).ToList();
            CreateRanking( "Trading Power", teams, SetTeamsTradePowerRankingList );

            teams = League.TeamList.OrderByDescending( x => x.ProspectPool ).ToList();
            CreateRanking( "Prospect Pool", teams, SetTeamsProspectPoolRankingList );


            block = new Block();
            block.Text = "Players";
            container.Children.Add(block);

            // Only rookies are kept, ranked by Value, and at most 50 are shown. A league with
            // fewer rookies gives a shorter list, and the card preview then shows fewer than five
            // rows.
            List<Player> players = League.GetPlayerList( false ).Where( x => x.Rookie ).OrderByDescending( x => x.Value ).Take( 50 ).ToList();
            CreateRanking( "Prospect Ranking", players, SetProspectRanking );

            // Players whose TrophyList is null are filtered out before Count is read, so the sort
            // key never dereferences null. Ties on trophy count fall back to Overall.
            players = League.GetPlayerList( false ).Where( x => x.TrophyList != null ).OrderByDescending( x => x.TrophyList.Count ).ThenByDescending( x => x.Overall ).Take( 50 ).ToList();
            CreateRanking( "Award Ranking", players, SetAwardRanking );

            // The card title is built from TrophyManagement.LC.Name. Players are ranked by how
            // many trophies match TrophyManagement.LC.ShortDesc, with Overall breaking ties, and
            // the list is capped at 50.
            players = League.GetPlayerList( false ).Where( x => x.TrophyList != null ).OrderByDescending( x => x.TrophyList.Count( y => y.ShortDesc == TrophyManagement.LC.ShortDesc ) ).ThenByDescending( x => x.Overall ).Take( 50 ).ToList();
            CreateRanking( TrophyManagement.LC.Name + " Ranking", players, SetCupRanking );

            // Runs only after every card has added its row, so that cell (0, 0) exists and is the
            // first card.
            GameControllerArray.SetActive( 0, 0 );
        }

        /// <summary>
        /// Builds the full team table with 13 columns. The items, images, fonts and teamsId lists
        /// are filled in the same loop, so row i of each belongs to the same team. The Width,
        /// TextAlignment and SetInformations lists must also have 13 entries, one per header
        /// column.
        /// </summary>
        private DataListView SetTeamsRankingList( List<Team> teams )
        {
            List<string[]> items = new List<string[]>();
            List<string[]> images = new List<string[]>();
            List<int> teamsId = new List<int>();
            // When the salary cap is off, the CAP column keeps its slot with an empty header. Its
            // width is also set to 0 below, so the column indexes of W, L and OTL stay at 10 to 12
            // in every configuration.
            string[] header = new string[] { "#", "TEAM", "STATUS", "OVR", "OFF", "DEF", "GOA", "AGE", "CUP", League.GameConfig.SalaryCap ? "CAP" : "", "W", "L", "OTL" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();

            // Rank follows the order of the incoming list, so the "#" column shows the position in
            // the sort Build chose.
            int rank = 1;
            foreach( var t in teams )
            {
                // Only past seasons that had games played count toward the totals.
                List<TeamStats> teamHistory = t.StatsList.Where( x => x.GamePlayed > 0 ).ToList();
                int w = 0, l = 0, otl = 0;
                // If past seasons exist, the record is their sum plus the current season. For
                // example, past wins of 40 and 45 plus 10 current wins gives 95.
                if( teamHistory.Count > 0 )
                {
                    w = teamHistory.Sum( x => x.Win ) + t.Stats.Win;
                    l = teamHistory.Sum( x => x.Loss ) + t.Stats.Loss;
                    otl = teamHistory.Sum( x => x.OTL ) + t.Stats.OTL;
                }
                else
                {
                    // With no past seasons, only the current season is shown. Wins are forced to 0
                    // when no game has been played yet.
                    w = t.Stats.GamePlayed == 0 ? 0 : t.Stats.Win;
                    l = t.Stats.Loss;
                    otl = t.Stats.OTL;
                }

                items.Add( new string[]
                {
                    rank.ToString(),
                    " " + t.City,
                    t.Status.ToString(),
                    Convert.ToInt32( t.Overall ).ToString(),
                    t.Offense.ToString(),
                    t.Defense.ToString(),
                    t.Goaltending.ToString(),
                    t.AverageAge,
                    TrophyManagement.LC.WinnerList.Count( x => x == t.ID ).ToString(),
                    Conv.ToString( t.CapSpace ),
                    w.ToString(),
                    l.ToString(),
                    otl.ToString()
                } );

                // The team ID is stored at the same index as its row, so a clicked rank can be
                // turned back into a team ID.
                teamsId.Add( t.ID );
                // Each image row lines up with the 12 data columns before OTL, and only column 1
                // (TEAM) gets a logo, so the logo sits next to the city name.
                images.Add( new string[] { "", Controller.GetTeamLogo( t, ImageSize.Small, false ), "", "", "", "", "", "", "", "", "", "" } );
                // The user's team is drawn in bold in every column.
                fonts.Add( LayoutFactory.GenerateFontAttributeArray( header.Length, t.ID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None ) );
                rank++;
            }

            DataListView listview = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            // The CAP width becomes 0 when there is no salary cap, which hides the empty column
            // while keeping 13 widths to match the header.
            listview.Width = new int[] { Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Potential ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), League.GameConfig.SalaryCap ? Controller.GetListWidth( ListWidth.Contract ) : 0, Controller.GetListWidth( ListWidth.TripleStat ), Controller.GetListWidth( ListWidth.TripleStat ), Controller.GetListWidth( ListWidth.TripleStat ) };
            listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            listview.AddImages( images );
            listview.FontAttributes = fonts;
            listview.SetInformations( new List<string>()
            {
                "Rank", "Team", "Status", "Overall", "Offense", "Defense", "Goaltending", "Average Age", "Cup", "Cap hit", "Wins", "Losses", "Overtime losses"
            } );
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listview.SetId( teamsId );
            // The clicked item's Text is read as a rank, and 1 is subtracted to get a zero-based
            // index into the IDs given to SetId. For example, rank "3" becomes index 2, the third
            // team added, and that team's TeamCard is opened.
            listview.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };
            // A long press does the same thing as a press: it opens the TeamCard.
            listview.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };

            // The sort handlers below are attached only after Build creates the list.
            listview.Build();
            // Each header index gets a sort mode that fits its data. Most columns are Number, the
            // name is Text, STATUS uses TeamStatus, AGE uses Float, and CAP uses Salary, so money
            // strings are not compared as plain numbers.
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 0 ), 0 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Text, 1 ), 1 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.TeamStatus, 2 ), 2 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 3 ), 3 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 4 ), 4 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 5 ), 5 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 6 ), 6 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Float, 7 ), 7 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 8 ), 8 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Salary, 9 ), 9 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 10 ), 10 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 11 ), 11 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 12 ), 12 );

            return listview;
        }

        /// <summary>
        /// Builds the prospect table with 9 columns. Column 6 (POTENTIAL) is highlighted by
        /// Motivation, either with a coloured badge or with coloured bold text, depending on
        /// League.GameConfig.DetailedList.
        /// </summary>
        private DataListView SetProspectRanking( List<Player> players )
        {
            List<string[]> items = new List<string[]>();
            List<Color[]> colors = new List<Color[]>();
            List<int> playersID = new List<int>();
            List<string[]> images = new List<string[]>();
            string[] header = new string[] { "#", "NAME", "POS", "TYPE", "AGE", "OVR", "POTENTIAL", "YL", "SALARY" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();
            List<Color[]> textColor = new List<Color[]>();

            int rank = 1;
            foreach( Player x in players )
            {
                // The name is a leading space followed by ShortFirstName and LastName joined
                // together, matching the leading space used in the team tables.
                items.Add( new string[]
                {
                        rank.ToString(),
                        " " + x.ShortFirstName + x.LastName,
                        x.Position.ToString(),
                        x.PlayerType.ToString(),
                        x.GetAge().ToString(),
                        x.Overall.ToString(),
                        x.GetPotentialString(),
                        x.GetLenght().ToString(),
                        Conv.ToString( x.GetSalary() )
                } );
                // Badge colours are prepared for every row. They are used only in detailed mode,
                // where column 6 gets the Motivation colour.
                Color[] color = LayoutFactory.GenerateColorArray( header.Length );
                color[6] = Controller.GetColor( x.Motivation );
                colors.Add( color );

                playersID.Add( x.ID );
                rank++;
                images.Add( new string[] { "", Controller.GetTeamLogo( x.GetTeam(), ImageSize.Small, false ), "", "", "", "", "", "", "" } );

                FontAttributes[] fontAttributes = LayoutFactory.GenerateFontAttributeArray( header.Length, x.TeamID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None );
                // In non-detailed mode there is no badge, so column 6 is made bold to stand out.
                // This is applied on top of the user-team bold setting for the rest of the row.
                if( !League.GameConfig.DetailedList )
                    fontAttributes[6] = FontAttributes.Bold;
                fonts.Add( fontAttributes );

                // These text colours are the non-detailed counterpart of the badge colours: column
                // 6 again takes the Motivation colour.
                Color[] textColors = LayoutFactory.GenerateTextColorArray( header.Length );
                textColors[6] = Controller.GetColor( x.Motivation );
                textColor.Add( textColors );
            }

            DataListView listView = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            listView.Width = new int[] {
                Controller.GetListWidth( ListWidth.DoubleStat ),
                Controller.GetListWidth( ListWidth.Name ),
                Controller.GetListWidth( ListWidth.Position ),
                Controller.GetListWidth( ListWidth.TripleStat ),
                Controller.GetListWidth( ListWidth.DoubleStat ),
                Controller.GetListWidth( ListWidth.DoubleStat ),
                Controller.GetListWidth( ListWidth.Potential ),
                Controller.GetListWidth( ListWidth.SingleStat ),
                Controller.GetListWidth( ListWidth.Contract )
            };
            listView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            // Only one of the two highlight styles is applied. Badges and text colour are never
            // both set.
            if( League.GameConfig.DetailedList )
                listView.AddBadge( colors );
            else
                listView.TextColor = textColor;
            listView.FontAttributes = fonts;
            listView.SetInformations( new List<string>() { "Rank", "Name", "Position", "Type", "Age", "Overall", "Potential", "Years left", "Salary" } );
            listView.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listView.SetId( playersID );

            // As in the team table, the clicked rank minus 1 selects the player ID. The player is
            // fetched with GetPlayer(id, true) and shown in a PlayerCard.
            listView.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            listView.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            // Here the images are added just before Build, while the team tables add them earlier.
            // In both cases they are set before the list is built.
            listView.AddImages( images );
            listView.Build();
            // NAME is sorted with ShortName, POTENTIAL with the Potential mode, and SALARY with
            // Salary. POS and TYPE are sorted as text.
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 0 ), 0 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.ShortName, 1 ), 1 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 2 ), 2 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 3 ), 3 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 4 ), 4 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 5 ), 5 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Potential, 6 ), 6 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 7 ), 7 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Salary, 8 ), 8 );

            return listView;
        }

        /// <summary>
        /// Builds a 7-column player table whose last column (AWD) is the total number of trophies
        /// in each player's TrophyList. The incoming list was already filtered to non-null
        /// TrophyList in Build.
        /// </summary>
        private DataListView SetAwardRanking( List<Player> players )
        {
            List<string[]> items = new List<string[]>();
            List<int> playersID = new List<int>();
            List<string[]> images = new List<string[]>();
            string[] header = new string[] { "#", "NAME", "POS", "TYPE", "AGE", "OVR", "AWD" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();

            int rank = 1;
            foreach( Player x in players )
            {
                items.Add( new string[]
                {
                        rank.ToString(),
                        " " + x.ShortFirstName + x.LastName,
                        x.Position.ToString(),
                        x.PlayerType.ToString(),
                        x.GetAge().ToString(),
                        x.Overall.ToString(),
                        x.TrophyList.Count().ToString()
                } );
                playersID.Add( x.ID );
                rank++;
                // Only the user's own players are bold. Other rows use FontAttributes.None.
                fonts.Add( LayoutFactory.GenerateFontAttributeArray( header.Length, x.TeamID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None ) );
                // There are seven image slots to match the seven columns, and only column 1
                // carries the logo of the player's current team.
                images.Add( new string[] { "", Controller.GetTeamLogo( x.GetTeam(), ImageSize.Small, false ), "", "", "", "", "" } );
            }

            DataListView listView = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            listView.Width = new int[] { Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Position ), Controller.GetListWidth( ListWidth.TripleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ) };
            listView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            listView.FontAttributes = fonts;
            listView.SetInformations( new List<string>() { "Rank", "Name", "Position", "Type", "Age", "Overall", "Awards" } );
            listView.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listView.SetId( playersID );

            // The clicked rank minus 1 is the index into playersID, which was filled in the same
            // order as the rows.
            listView.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            listView.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            listView.AddImages( images );
            listView.Build();
            // Every column except NAME, POS and TYPE is sorted numerically, including the AWD
            // count.
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 0 ), 0 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.ShortName, 1 ), 1 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 2 ), 2 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 3 ), 3 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 4 ), 4 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 5 ), 5 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 6 ), 6 );

            return listView;
        }

        /// <summary>
        /// Builds the same 7-column layout as the award table, but the last column counts only
        /// trophies whose ShortDesc is "LC".
        /// </summary>
        private DataListView SetCupRanking( List<Player> players )
        {
            List<string[]> items = new List<string[]>();
            List<int> playersID = new List<int>();
            List<string[]> images = new List<string[]>();
            string[] header = new string[] { "#", "NAME", "POS", "TYPE", "AGE", "OVR", "CUP" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();

            int rank = 1;
            foreach( Player x in players )
            {
                items.Add( new string[]
                {
                        rank.ToString(),
                        " " + x.ShortFirstName + x.LastName,
                        x.Position.ToString(),
                        x.PlayerType.ToString(),
                        x.GetAge().ToString(),
                        x.Overall.ToString(),
                        x.TrophyList.Count( y => y.ShortDesc == "LC" ).ToString()
                } );
                playersID.Add( x.ID );
                rank++;
                fonts.Add( LayoutFactory.GenerateFontAttributeArray( header.Length, x.TeamID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None ) );
                images.Add( new string[] { "", Controller.GetTeamLogo( x.GetTeam(), ImageSize.Small, false ), "", "", "", "", "" } );
            }

            DataListView listView = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            listView.Width = new int[] { Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Position ), Controller.GetListWidth( ListWidth.TripleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.DoubleStat ) };
            listView.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center };
            listView.FontAttributes = fonts;
            listView.SetInformations( new List<string>() { "Rank", "Name", "Position", "Type", "Age", "Overall", "Cup" } );
            listView.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listView.SetId( playersID );

            // The same rank-to-ID mapping as in the other player tables opens the PlayerCard.
            listView.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            listView.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.PlayerCard( League.GetPlayer( listView.GetId( id ), true ), true ), true );
            };
            listView.AddImages( images );
            listView.Build();
            // The sort modes match the award table column by column.
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 0 ), 0 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.ShortName, 1 ), 1 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 2 ), 2 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Text, 3 ), 3 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 4 ), 4 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 5 ), 5 );
            listView.AddHeaderClick( () => listView.OrderBy( Order.Number, 6 ), 6 );

            return listView;
        }

        /// <summary>
        /// Builds a 4-column team table of TradePower in the order Build supplies (highest first).
        /// Unlike the main team table, it does not call SetInformations.
        /// </summary>
        private DataListView SetTeamsTradePowerRankingList( List<Team> teams )
        {
            List<string[]> items = new List<string[]>();
            List<string[]> images = new List<string[]>();
            List<int> teamsId = new List<int>();
            string[] header = new string[] { "#", "TEAM", "STATUS", "POWER" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();

            int rank = 1;
            foreach( var t in teams )
            {
                items.Add( new string[]
                {
                    rank.ToString(),
                    " " + t.City,
                    t.Status.ToString(),
                    t.TradePower.ToString()
                } );

                teamsId.Add( t.ID );
                images.Add( new string[] { "", Controller.GetTeamLogo( t, ImageSize.Small, false ), "", "" } );
                fonts.Add( LayoutFactory.GenerateFontAttributeArray( header.Length, t.ID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None ) );
                rank++;
            }

            DataListView listview = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            // The POWER column uses the Six width, which is sized for a wider number than the stat
            // columns.
            listview.Width = new int[] { Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Potential ), Controller.GetListWidth( ListWidth.Six ) };
            listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Center };
            listview.AddImages( images );
            listview.FontAttributes = fonts;
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listview.SetId( teamsId );
            // The clicked rank minus 1 is mapped back through teamsId to open the TeamCard.
            listview.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };
            listview.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };

            listview.Build();
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 0 ), 0 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Text, 1 ), 1 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.TeamStatus, 2 ), 2 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 3 ), 3 );

            return listview;
        }

        /// <summary>
        /// Builds a 6-column table of each team's three best rookies by Value. The rookie pool is
        /// built once from the skater and goalie lists and then filtered per team inside the loop.
        /// </summary>
        private DataListView SetTeamsProspectPoolRankingList( List<Team> teams )
        {
            List<string[]> items = new List<string[]>();
            List<string[]> images = new List<string[]>();
            List<int> teamsId = new List<int>();
            string[] header = new string[] { "#", "TEAM", "STATUS", "#1", "#2", "#3" };
            List<FontAttributes[]> fonts = new List<FontAttributes[]>();

            int rank = 1;
            var players = new List<Player>();
            players.AddRange( League.SkaterList.Where( x => !x.AutoGenerated && x.Rookie ) );
            players.AddRange( League.GoalieList.Where( x => !x.AutoGenerated && x.Rookie ) );

            foreach( var t in teams )
            {
                // Up to ten rookies are taken per team, but only the first three are shown.
                List<Player> topPlayers = players.Where( x => x.TeamID == t.ID ).OrderByDescending( x => x.Value ).Take( 10 ).ToList();
                fonts.Add( LayoutFactory.GenerateFontAttributeArray( header.Length, t.ID == UserTeam.ID ? FontAttributes.Bold : FontAttributes.None ) );

                // Missing slots show "None". For example, a team with one rookie shows that
                // rookie's ShortName and then "None" twice.
                string[] topTen = new string[] { topPlayers.Count > 0 ? topPlayers[0].ShortName : "None", topPlayers.Count > 1 ? topPlayers[1].ShortName : "None", topPlayers.Count > 2 ? topPlayers[2].ShortName : "None" };
                items.Add( new string[]
                {
                    rank.ToString(),
                    " " +t.City,
                    t.Status.ToString(),
                    topTen[0],
                    topTen[1],
                    topTen[2]
                } );

                teamsId.Add( t.ID );
                images.Add( new string[] { "", Controller.GetTeamLogo( t, ImageSize.Small, false ), "", "", "", "" } );
                rank++;
            }

            DataListView listview = new DataListView( items, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement );
            // Three Name-width columns are used for the #1 to #3 player names, so the table is
            // wider than the power table.
            listview.Width = new int[] { Controller.GetListWidth( ListWidth.DoubleStat ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Potential ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Name ), Controller.GetListWidth( ListWidth.Name ) };
            listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Start, TextAlignment.Start };
            listview.FontAttributes = fonts;
            listview.AddImages( images );
            listview.HeaderBackgroundColor = Controller.GetSecondaryColor( UserTeam );
            listview.SetId( teamsId );
            // Rows are still team rows, so a press opens the TeamCard, not the player card.
            listview.Press = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };
            listview.LongPress = ( o ) =>
            {
                int id = Convert.ToInt32( ( o as IOnClick ).Text ) - 1;
                Controller.Push( new View.TeamCard( League.GetTeam( listview.GetId( id ) ) ), true );
            };

            listview.Build();
            listview.AddHeaderClick( () => listview.OrderBy( Order.Number, 0 ), 0 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.Text, 1 ), 1 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.TeamStatus, 2 ), 2 );
            // The player-name columns sort with ShortName because they hold ShortName strings.
            listview.AddHeaderClick( () => listview.OrderBy( Order.ShortName, 3 ), 3 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.ShortName, 4 ), 4 );
            listview.AddHeaderClick( () => listview.OrderBy( Order.ShortName, 5 ), 5 );

            return listview;
        }

        /// <summary>
        /// Turns up to the first few players into preview rows for a card. Each row is rank, team
        /// logo path, and ShortName, matching the three arguments that SimpleCardItem.AddItem
        /// receives in CreateRanking.
        /// </summary>
        private List<string[]> GetItemFromPlayers( List<Player> players )
        {
            List<string[]> items = new List<string[]>();

            int rank = 1;
            foreach( var p in players )
            {
                // The logo comes from the player's current team via GetTeam, so a player's preview
                // row shows that team's logo.
                items.Add( new string[] { rank.ToString(), Controller.GetTeamLogo( p.GetTeam(), ImageSize.Small, false ), p.ShortName } );
                rank++;
            }
            return items;
        }

        /// <summary>
        /// This overload takes teams and fills each row with rank, the team's logo, and CityName.
        /// It is chosen when CreateRanking passes a List&lt;Team&gt;.
        /// </summary>
        private List<string[]> GetItemFromPlayers( List<Team> teams )
        {
            List<string[]> items = new List<string[]>();

            int rank = 1;
            foreach( var p in teams )
            {
                items.Add( new string[] { rank.ToString(), Controller.GetTeamLogo( p, ImageSize.Small, false ), p.CityName } );
                rank++;
            }
            return items;
        }

        /// <summary>
        /// Adds one preview card for a team ranking. The card lists the first five teams, and its
        /// button opens a GenericView with the full table that listConfiguration builds.
        /// </summary>
        private void CreateRanking( string title, List<Team> teams, Func<List<Team>, DataListView> listConfiguration )
        {
            SimpleCardItem button = new SimpleCardItem();
            button.DescVisible = false;
            button.Title = title;
            button.ButtonVisible = true;

            // Take(5) gives fewer than five rows when the list is short, and an empty list gives a
            // card with no rows.
            foreach( var p in GetItemFromPlayers( teams.Take( 5 ).ToList() ) )
            {
                button.AddItem( p[0], p[1], p[2] );
            }

            // The full table is built only when the card is opened, from the same teams list
            // captured here. Each opening builds a new DataListView and page.
            Action onClick = new Action( () =>
            {
                GenericView page = new GenericView( title, listConfiguration( teams ), false );
                page.Build();
                Controller.Push( page, true );
            } );

            // Touch input goes through the button's Clicked event.
            button.GetButton().Clicked += ( sender, e ) => { onClick?.Invoke(); };
            container.Children.Add( button );

            // Controller input goes through OnClick. Both paths call the same onClick action, so
            // they open the same page.
            button.OnClick = () => onClick?.Invoke();
            // Each card becomes its own row in GameControllerArray, in the order the cards are
            // added. The first card added in Build is row 0.
            GameControllerArray.AddRow( new List<IGameController>() { button } );
        }

        /// <summary>
        /// The player overload works the same way as the team version: it shows a five-player
        /// preview and builds the full table for the players list when the card is opened.
        /// </summary>
        private void CreateRanking( string title, List<Player> players, Func<List<Player>, DataListView> listConfiguration )
        {
            SimpleCardItem button = new SimpleCardItem();
            button.DescVisible = false;
            button.Title = title;
            button.ButtonVisible = true;

            // The preview rows use the player overload of GetItemFromPlayers, so each shows the
            // logo of the player's current team.
            foreach( var p in GetItemFromPlayers( players.Take( 5 ).ToList() ) )
            {
                button.AddItem( p[0], p[1], p[2] );
            }

            Action onClick = new Action( () =>
            {
                GenericView page = new GenericView( title, listConfiguration( players ), false );
                page.Build();
                Controller.Push( page, true );
            } );

            button.GetButton().Clicked += ( sender, e ) => { onClick?.Invoke(); };
            container.Children.Add( button );

            button.OnClick = () => onClick?.Invoke();
            GameControllerArray.AddRow( new List<IGameController>() { button } );
        }

        /// <summary>
        /// Only the scroll layout background follows the theme. The cards and tables take their
        /// colours from Theme elsewhere.
        /// </summary>
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            // The page Title is set and also passed to Controller.SetTitle, so both show
            // "Rankings".
            Title = "Rankings";
            Controller.SetTitle( Title );
        }

        public override void SetImages()
        {
        }
        public override void SetGestures()
        {
        }
        public override void SetToolbar()
        {
        }
    }
}
