/*
 * Builds the page that creates a new team or edits an existing one, covering city, abbreviation,
 * name, three team colors, logo, a jersey and retired numbers. The first constructor seeds random
 * team colors and a random jersey. The second loads everything from a given Team and relabels the
 * create button as UPDATE. Both fill StringArray and JerseyArray before calling
 * InitializeComponent, then Render, then Constructor, and end with SetGameController.
 * SetGameController lays out the controller navigation grid over the page's controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using ImageSource = Xamarin.Forms.ImageSource;
using Thickness = Xamarin.Forms.Thickness;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamEditor : HLMPage
    {
        /// <summary>
        /// Seven entries, filled by the edit constructor in this order: city, short city, name,
        /// primary, secondary and complementary color, logo; all empty for a new team.
        /// </summary>
        private string[] StringArray { get; set; }
        /// <summary>
        /// Eight entries: five jersey colors and two stroke colors as upper-case hex strings, then
        /// the model number as text.
        /// </summary>
        private string[] JerseyArray { get; set; }
        private Action OnTeamCreated { get; set; }
        private Team Team { get; set; }
        private bool Edit { get; set; }
        /// <summary>
        /// Jersey models run from 1 to 26; RandomJersey draws with Next(1, 27), whose upper bound
        /// is exclusive, so it stays in this range.
        /// </summary>
        private const int MAX_JERSEY_MODEL = 26;
        private const int MIN_JERSEY_MODEL = 1;
        private Color PrimaryColor { get; set; }
        private Color SecondaryColor { get; set; }
        private Color ComplementaryColor { get; set; }
        private string LogoPath { get; set; }
        private Color JerseyColorOne { get; set; }
        private Color JerseyColorTwo { get; set; }
        private Color JerseyColorThree { get; set; }
        private Color JerseyColorName { get; set; }
        private Color JerseyColorNumber { get; set; }
        private Color JerseyNameStroke { get; set; }
        private Color JerseyNumberStroke { get; set; }
        private int JerseyModel { get; set; }
        private Jersey Jersey { get; set; }
        /// <summary>
        /// In the edit constructor this is filled with Copy() of each retired number of the team.
        /// </summary>
        private List<RetiredNumber> numbers { get; set; }

        private bool IsFromGame { get; set; }
        /// <summary>
        /// Set only when a non-Major team had no jersey and received a random one.
        /// </summary>
        private bool ForceEdit { get; set; }
        public TeamEditor( Action onTeamCreated ) : base( true )
        {
            StringArray = new string[]
            {
                "", "", "", "", "", "", ""
            };
            JerseyArray = new string[]
            {
                "", "", "", "", "", "", "", ""
            };
            Edit       = false;
            OnTeamCreated = onTeamCreated;
            // Next(0, 256) gives each channel a value from 0 to 255.
            PrimaryColor = Color.FromRgb(League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ));
            SecondaryColor = Color.FromRgb(League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ));
            ComplementaryColor = Color.FromRgb(League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ),League.Generator.Next( 0, 256 ));
            // Must run after the three team colors are set, because RandomJersey copies them into
            // jersey colors one to three.
            Jersey = RandomJersey();
            numbers = new List<RetiredNumber>();
            // The named controls such as stkImagePlus are only usable after InitializeComponent.
            InitializeComponent();
            Render();
            stkImagePlus.IsVisible = true;
            Constructor();
            SetGameController();
        }

        public TeamEditor( Team team, Action onTeamCreated, bool isFromGame = false ) : base( true ) //EDIT
        {
            OnTeamCreated = onTeamCreated;
            IsFromGame = isFromGame;
            StringArray = new string[]
            {
                team.City,
                team.ShortCity,
                team.Name == " " ? "" : team.Name,
                team.PrimaryColor.ToUpper(),
                team.SecondaryColor.ToUpper(),
                team.ComplementaryColor.ToUpper(),
                team.Logo == null ? "" : team.Logo
            };
            Edit       = true;
            Team       = team;
            OnTeamCreated = onTeamCreated;
            PrimaryColor = Controller.GetPrimaryColor(team);
            SecondaryColor = Controller.GetSecondaryColor(team);
            ComplementaryColor = Controller.GetComplementaryColor(team);
            LogoPath = team.Logo; 
            // A Major league team without a jersey keeps none; the jersey sections are hidden
            // further down when Jersey is null.
            if (team.LeagueId == LeagueId.Major && team.Jersey == null)
            {
                Jersey = null;
            }
            else if (team.Jersey == null)  
            {
                // The random jersey is stored on the team object itself and is also the one this
                // page works on.
                team.Jersey = RandomJersey();
                Jersey = team.Jersey;
                ForceEdit = true;
                // Steps the model back by one with wrap-around: a drawn model 7 becomes 6, and 1
                // becomes 26; the JerseyModel property keeps the drawn value.
                Jersey.Model = JerseyModel == 1 ? MAX_JERSEY_MODEL : JerseyModel - 1;
            }
            else
            {
                // Each jersey color is read as three integer components; a stroke color is only
                // read when its Has flag is set, otherwise it is transparent.
                JerseyColorOne = Color.FromRgb(team.Jersey.ColorOne[0], team.Jersey.ColorOne[1], team.Jersey.ColorOne[2]);
                JerseyColorTwo = Color.FromRgb(team.Jersey.ColorTwo[0], team.Jersey.ColorTwo[1], team.Jersey.ColorTwo[2]);
                JerseyColorThree = Color.FromRgb(team.Jersey.ColorThree[0], team.Jersey.ColorThree[1], team.Jersey.ColorThree[2]);
                JerseyColorName = Color.FromRgb(team.Jersey.NameColor[0], team.Jersey.NameColor[1], team.Jersey.NameColor[2]);
                JerseyColorNumber = Color.FromRgb(team.Jersey.NumberColor[0], team.Jersey.NumberColor[1], team.Jersey.NumberColor[2]);
                JerseyNameStroke = team.Jersey.HasNameStroke ? Color.FromRgb(team.Jersey.NameStrokeColor[0], team.Jersey.NameStrokeColor[1], team.Jersey.NameStrokeColor[2]) : Color.Transparent;
                JerseyNumberStroke = team.Jersey.HasNumberStroke ? Color.FromRgb(team.Jersey.NumberStrokeColor[0], team.Jersey.NumberStrokeColor[1], team.Jersey.NumberStrokeColor[2]) : Color.Transparent;
                JerseyModel = team.Jersey.Model;
                // The page holds the result of team.Jersey.Copy(), while JerseyModel and the color
                // properties come from the team's jersey.
                Jersey = team.Jersey.Copy();
            }

            JerseyArray = new string[]
            {
                Controller.GetHexString( JerseyColorOne ).ToUpper(),
                Controller.GetHexString( JerseyColorTwo ).ToUpper(),
                Controller.GetHexString( JerseyColorThree ).ToUpper(),
                Controller.GetHexString( JerseyColorName ).ToUpper(),
                Controller.GetHexString( JerseyColorNumber ).ToUpper(),
                Controller.GetHexString( JerseyNameStroke ).ToUpper(),
                Controller.GetHexString( JerseyNumberStroke ).ToUpper(),
                JerseyModel.ToString()
            };
            numbers = new List<RetiredNumber>();
            foreach (var number in team.RetiredNumbers)
                numbers.Add(number.Copy());
            InitializeComponent();
            Render();
            
            // The fields are filled after InitializeComponent and Render.
            tfCity.Text = team.City;
            tfAbreviation.Text = team.ShortCity;
            tfName.Text = team.Name == " " ? "" : team.Name;
            btnCreate.Text = "UPDATE";
            btnCreate.Margin = new Thickness( 0, 5, 0, Controller.App.BottomMargin );
            teamLogo.IsVisible = true;
            SetLogo(team);
            // Custom league teams never show an affiliation. When opened from a game, it is only
            // shown if the game config has a minor league.
            if (team.LeagueId != LeagueId.Custom)
            {
                if ((IsFromGame && League.GameConfig.MinorLeague) || !IsFromGame)
                {
                    var AffiliateTeam = team.GetAffiliate();
                    if (AffiliateTeam != null)
                    {
                        lblAffiliation.IsVisible = true;
                        // For a team that is not minor this reads "Minor team " followed by the
                        // affiliate's CityName.
                        lblAffiliation.Text = (Team.IsMinor ? "Major team" : "Minor team") + " " + AffiliateTeam.CityName;
                    }
                }
            }
            Constructor();

            if (Jersey == null)
            {
                stkJersey.IsVisible = false;
                blockJersey.IsVisible = false;
            }

            // Draft information and retired numbers are hidden when the page is opened from a game
            // or the team is in the Major league.
            if (IsFromGame || team.LeagueId == LeagueId.Major)
            {
                lblDraftInformation.IsVisible = false;
                stkRetiredContainer.IsVisible = false;
            }
            SetGameController();
        }

        /// <summary>
        /// Besides returning the jersey, sets the page's jersey color and model properties: colors
        /// one to three take the team colors, name and number are white, and both strokes are off.
        /// </summary>
        private Jersey RandomJersey()
        {
            JerseyColorOne = PrimaryColor;
            JerseyColorTwo = SecondaryColor;
            JerseyColorThree = ComplementaryColor;
            JerseyColorName = Color.White;
            JerseyColorNumber = Color.White;
            JerseyNameStroke = Color.Transparent;
            JerseyNumberStroke = Color.Transparent;
            JerseyModel = League.Generator.Next(1, 27);
            // The jersey is built with -1 as its first argument, and its color arrays are derived
            // from the property values just set.
            return new Jersey(-1,JerseyModel, ColorToIntArray(JerseyColorOne), ColorToIntArray(JerseyColorTwo), ColorToIntArray(JerseyColorThree)){NameColor = ColorToIntArray(JerseyColorName), NumberColor = ColorToIntArray(JerseyColorNumber), HasNameStroke = false, HasNumberStroke = false};
        }

        /// <summary>
        /// Invalidates every cache entry for the medium logo before assigning it, so a logo
        /// replaced under the same source is loaded again rather than served from cache.
        /// </summary>
        private async void SetLogo(Team team)
        {
            await CachedImage.InvalidateCache(Controller.GetTeamLogo( team, ImageSize.Medium ), FFImageLoading.Cache.CacheType.All, true);
            teamLogo.Source   = Controller.GetTeamLogo( team, ImageSize.Medium );
        }

        private void SetGameController()
        {
            // The left stick's y value scrolls the ScrollView sv.
            LeftThumbStick = (x, y) =>
            {
                LayoutFactory.ScrollViewScroll( sv, xLayout, y );
            };
            // The left shoulder clicks the left jersey button and the right shoulder clicks the
            // right one.
            Shoulder = left =>
            {
                if( left )
                {
                    btnJerseyLeft.OnClick();
                }
                else
                {
                    btnJerseyRight.OnClick();
                }
            };
            GameControllerArray.ScrollView = sv;
            // The current cursor position is saved before the rows are cleared and restored by
            // SetActive at the end.
            var x = GameControllerArray.X;
            var y = GameControllerArray.Y;
            GameControllerArray.ClearRows();
            // Of the four callbacks, the first sets the image selector's background to the drawer
            // selected color, the second makes it transparent, the third opens image selection and
            // the fourth does nothing.
            var row0 = new GenericGameController( () =>
            {
                stkImageSelector.BackgroundColor = Theme.DrawerSelectedColor;
            }, () =>
            {
                stkImageSelector.BackgroundColor = Color.Transparent;
               
            }, () =>
            {
                ImageClick();
            }, () =>
            {
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                row0
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                tfCity
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                tfAbreviation
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                tfName
            } );
            // The three team color frames share one row, so horizontal moves go between them.
            GameControllerArray.AddRow( new List<IGameController>
            {
                framePrimaryColor, frameSecondaryColor, frameComplementaryColor
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                btnCopyTeam
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                frameJerseyColorOne, frameJerseyColorTwo, frameJerseyColorThree
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                frameJerseyColorName, frameJerseyColorNameStroke
            } );
            GameControllerArray.AddRow( new List<IGameController>
            {
                frameJerseyColorNumber, frameJerseyColorNumberStroke
            } );
            // The retired number button only gets a row when the page is not opened from a game.
            if (!IsFromGame)
            {
                GameControllerArray.AddRow( new List<IGameController>
                {
                    btnAddRetired
                } );
            }
            // The create/update button is always the last row.
            GameControllerArray.AddRow( new List<IGameController>
            {
              btnCreate
            } );
            GameControllerArray.SetActive( x, y );
        }
    }
}
