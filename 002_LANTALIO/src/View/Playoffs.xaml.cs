/*
 * Shows the current playoff tree for the major or the minor league as columns of series cards, one
 * column per round reached. From this page the user can also simulate the next day or open the
 * bracket page. The constructor fills the view-mode picker, wires the bottom navigation and the
 * sim button, then calls Constructor. Constructor either builds the rounds through
 * SetVisibleRounds or shows a placeholder when those playoffs are not active. Each rebuild resets
 * the game-controller rows and the Card list, which the picker and team-change handlers later walk
 * to switch standing modes.
 */
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;

namespace LANTALIO.View
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Playoffs : HLMPage {
    /// <summary>
    /// Every series card now on screen; replaced on each SetVisibleRounds call and iterated when
    /// the view mode or league changes.
    /// </summary>
    List<PlayoffsCard> Card { get; set; }
    /// <summary>
    /// Index into ViewModeOptions, so 0 means League and 1 means Division; starts at 0.
    /// </summary>
    int ViewMode { get; set; }
    string[] ViewModeOptions { get; set; }
    /// <summary>
    /// How many rounds are displayed, from 1 to 4, derived in SetVisibleRounds.
    /// </summary>
    int Round { get; set; }
    /// <summary>
    /// True shows the major league playoffs, false the minor ones.
    /// </summary>
    bool Major { get; set; }

    public Playoffs() : base(true) {
      InitializeComponent();
      bottomNav.AddPages("Overview", "Bracket");
      Render();
      ViewModeOptions = new[] { "League", "Division" };
      viewMode.Text = ViewModeOptions[ViewMode];
      picker.ItemsSource = ViewModeOptions;
      // Must be set before Constructor runs, since it picks which playoffs are checked and drawn.
      Major = !ActiveTeam.IsMinor;

      bottomNav.SetOnClick(1, () => {
        // The bracket page gets the current Major and ViewMode values at click time.
        Controller.Push(new PlayoffsBracket( Major, ViewMode));
      });
      Constructor();
      // Simulating is hidden in the offseason; otherwise it opens a sheet for the day whose ID
      // follows today's.
      simDay.IsVisible = !League.Today.Offseason;
      simDay.OnClick = () => {
        var a = new SimulationBottomSheet(
        League.DayList.First( x => x.ID == League.Today.ID + 1),
        () => { }, b => { }, null, null, null, OnSimulationStopped, null);
        PopupNavigation.Instance.PushAsync(a.BuildDefault());
      };
    }

    void OnSimulationStopped() {
      Constructor();
    }

    void Constructor() {
      // Runs on the main thread, so it can also be reached from the simulation-stopped callback.
      Device.BeginInvokeOnMainThread(() => {
        if ( Major? League.MajorPlayoffs.IsActive() : League.MinorPlayoffs.IsActive() ) {        
          SetVisibleRounds();
        } else {
          LayoutFactory.GetNothingYet(svstk, "Nothing yet!");
          firstRound.IsVisible = false;
          secondRound.IsVisible = false;
          thirdRound.IsVisible = false;
          finalRound.IsVisible = false;
          viewMode.IsVisible = false;
        }
      });
    }

    /// <summary>
    /// Left stick scrolls, trigger opens the view-mode picker, shoulder opens the bracket page.
    /// Rows are cleared so the view-mode row is row 0 and cards are appended after it.
    /// </summary>
    void SetGameController() {
      LeftThumbStick = (x, y) => {
        LayoutFactory.ScrollViewScroll(sv, svstk, y);
      };
      Trigger = left => {
        viewMode.Tapped();
      };
      Shoulder = left => {
        bottomNav.Click(1);
      };
      GameControllerArray.ClearRows();
      GameControllerArray.ScrollView = sv;
      GameControllerArray.AddRow(new List<IGameController>{
          viewMode
      });
    }

    void SetVisibleRounds() {
      SetGameController();

      Card = new List<PlayoffsCard>();
      eastRoundOne.Children.Clear();
      westRoundOne.Children.Clear();
      eastRoundSecond.Children.Clear();
      westRoundSecond.Children.Clear();
      conferenceFinals.Children.Clear();
      finals.Children.Clear();
      var p = Major? League.MajorPlayoffs : League.MinorPlayoffs;
      var playOffSeries = p.PlayoffList;
      var playoffRound = p.ActiveRound;
      // The number of series in the active round tells how far the playoffs have progressed.
      var numberInRound = playOffSeries.Where(x => x.Round == playoffRound).Count();

      // 8 series gives round 1, 4 gives 2 and 2 gives 3; any other count, such as 1 in the final,
      // gives 4. Example: 4 active series set Round to 2, showing the first and second columns
      // only.
      Round = 4;
      if (numberInRound == 8) {
        Round = 1;
        firstRound.IsVisible = true;
      } else if (numberInRound == 4) {
        Round = 2;
      } else if (numberInRound == 2) {
        Round = 3;
      }

      finalRound.IsVisible = Round == 4;
      thirdRound.IsVisible = Round >= 3;
      secondRound.IsVisible = Round >= 2;
      // Round is always at least 1, so the first round column is always shown and the block below
      // always runs.
      firstRound.IsVisible = Round >= 1;

      if (Round >= 1) {
        // Major cards use league standings, minor cards use division standings of the minor teams.
        var standings = Major? League.GetLeagueStanding() : League.Standings( League.MinorTeamList, Hockey_Legacy_2.Enumerable.StandingType.Division);
        var round = p.GetRound(1);
        for (var i = 0; i < round.Count(); i++) {
          var series = round[i];
          var card = new PlayoffsCard();
          card.SetSerie(series, standings);
          // Placed by position: series 0 to 3 fill the east column and the rest the west.
          if (i < 4) {
            eastRoundOne.Children.Add(card);
          } else {
            westRoundOne.Children.Add(card);
          }
          Card.Add(card);
          GameControllerArray.AddRow(card.GetGameControllers());
        }
        if (Round >= 2) {
          round = p.GetRound(2);
          for (var i = 0; i < round.Count(); i++) {
            var series = round[i];
            var card = new PlayoffsCard();
            card.SetSerie(series, standings);
            // Series 0 and 1 go east, later ones west.
            if (i < 2) {
              eastRoundSecond.Children.Add(card);
            } else {
              westRoundSecond.Children.Add(card);
            }
            Card.Add(card);
            GameControllerArray.AddRow(card.GetGameControllers());
          }
          if (Round >= 3) {
            round = p.GetRound(3);
            for (var i = 0; i < round.Count(); i++) {
              var series = round[i];
              var card = new PlayoffsCard();
              card.SetSerie(series, standings);
              conferenceFinals.Children.Add(card);
              Card.Add(card);
              GameControllerArray.AddRow(card.GetGameControllers());
            }
            if (Round == 4) {
              round = p.GetRound(4);
              for (var i = 0; i < round.Count(); i++) {
                var series = round[i];
                var card = new PlayoffsCard();
                card.SetSerie(series, standings);
                finals.Children.Add(card);
                Card.Add(card);
                GameControllerArray.AddRow(card.GetGameControllers());
              }
            }
          }
        }
        // Focuses the view-mode row first.
        GameControllerArray.SetActive(0,0);
      }
    }

    public override void SetColors() {
       xLayout.BackgroundColor = Theme.ContentColor;
       // Button color comes from the team's primary color against the content color, and text
       // color is chosen for that background.
       simDay.BackgroundColor = Controller.PrimaryColorFromBackground( ActiveTeam, Theme.ContentColor);
       simDay.TextColor = Controller.GetTextColor(simDay.BackgroundColor);
    }

    public override void SetText() {
      Title = "Playoffs";
      Controller.SetTitle( this.Title );
    }

    public override void SetImages(){
    }

    public override void SetGestures() {
    }

    public override void SetUniqueGestures() {
      base.SetUniqueGestures();
      // Tapping enables and focuses the picker; the choice is applied when it loses focus.
      viewMode.Tapped = () => {
        Device.BeginInvokeOnMainThread( () => {
          picker.IsEnabled = true;
          picker.Focus();
        });
      };
      picker.Unfocused += Picker_Unfocused;
    }

    void Picker_Unfocused(object sender, FocusEventArgs e) {      
      var s = picker.SelectedIndex;      
      // An index below 0 means nothing was chosen, so the mode stays unchanged. Cards get 1 for
      // major and 2 for minor.
      if ( s >= 0 ) {
	ViewMode = s;
	picker.SelectedIndex = ViewMode;
	viewMode.Text = ViewModeOptions[ViewMode];
        foreach (var card in Card) {
          card.SetStandingMode(ViewMode, Major? 1 : 2);
        }
      }
    }

    public override void SetToolbar() {
      // The toolbar button only exists when the game has a minor league.
      if ( League.GameConfig.MinorLeague ) {
        InitToolbar();
        AddToolbarItem("League", "icrenew.png", async () => {
          // During the season the app handles the league switch; in the offseason this page just
          // flips Major and redraws.
          if ( !League.Today.Offseason ) {
            Controller.App.OnLeagueChanged();
          } else {
            OnTeamChanged(!Major);
          }
        });
      }
    }

    public override void OnTeamChanged() {
      base.OnTeamChanged();
      Major = !ActiveTeam.IsMinor;
      // Re-reads Major from the new team and only redraws when those playoffs are active.
      if ( Major? League.MajorPlayoffs.IsActive() : League.MinorPlayoffs.IsActive() ) {
        SetVisibleRounds();
        foreach (var card in Card) {
          card.SetStandingMode(ViewMode, Major? 1 : 2);
        }
      }
    }

    public void OnTeamChanged(bool major) {
      // Unlike the override, takes the league directly instead of reading it from the active team.
      Major = major;
      if ( Major? League.MajorPlayoffs.IsActive() : League.MinorPlayoffs.IsActive() ) {
        SetVisibleRounds();
        foreach (var card in Card) {
          card.SetStandingMode(ViewMode, Major? 1 : 2);
        }
      }
    }
  }
}
