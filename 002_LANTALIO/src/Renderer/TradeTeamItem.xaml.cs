/*
 * A Xamarin.Forms view that shows one team on a trade screen, with its city name, team colours and
 * a line giving contract count, cap space, status and stats. The left and right arrows (tapped, or
 * driven through Arrow) step the shown team through the list given to SetGestures and then invoke
 * the action given to SetObserver, so both must be set before the arrows are used. A tap on the
 * name runs the action from AddGesture, a long press pushes a team card, and GCSelected switches
 * the frame border on and off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Renderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeTeamItem : ContentView, IGameController
    {
        /// <summary>
        /// Both properties default to true and are two-way; the constructor binds arrowLayout and
        /// lblDesc visibility to them.
        /// </summary>
        public static readonly BindableProperty ArrowVisibleProperty = BindableProperty.Create("ArrowVisible", typeof(bool), typeof(TradeTeamItem), true, BindingMode.TwoWay);
        public static readonly BindableProperty DescriptionVisibilityProperty = BindableProperty.Create("DescriptionVisible", typeof(bool), typeof(TradeTeamItem), true, BindingMode.TwoWay);

        public Team Team { get; set; }
        Action Observer { get; set; }
        public List<Team> TeamList { get; set; }

        public bool ArrowVisible
        {
            get => (bool)GetValue(ArrowVisibleProperty);
            set
            {
                SetValue(ArrowVisibleProperty, value);
            }
        }


        public bool DescriptionVisible
        {
            get => (bool)GetValue(DescriptionVisibilityProperty);
            set
            {
                SetValue(DescriptionVisibilityProperty, value);
            }
        }

       public bool ForceSelectable { get; set; }

        Action OnClick { get; set; }

        /// <summary>
        /// Setting this backing value directly changes the selection state without updating the
        /// frame border; only GCSelected does that.
        /// </summary>
        public bool _GCSelected { get; set; } = false;

        public bool GCSelected
        {
            get => _GCSelected;
            set
            {
                _GCSelected = value;
                if (value)
                    GCOnSelect();
                else
                    GCOnUnselect();
            }
        }



        /// <summary>
        /// Selectable when forced or while the arrows are visible; the setter ignores any value.
        /// </summary>
        public bool GCIsSelectable { get => ForceSelectable || HasArrow(); set { } }

        public TradeTeamItem()
        {

            InitializeComponent();
            // The bindings use this view as their source, so setting ArrowVisible or
            // DescriptionVisible shows or hides the matching child.
            arrowLayout.SetBinding(IsVisibleProperty, new Binding("ArrowVisible", source: this));
            lblDesc.SetBinding(IsVisibleProperty, new Binding("DescriptionVisible", source: this));

            lblDesc.FontSize = Controller.Theme.VerySmallTextSize;
            lblTeam.FontSize = Controller.Theme.BigTextSize;
            LayoutFactory.SetLongPress(teamNameLayout, LongPress);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                OnClick?.Invoke();
            };
            teamNameLayout.GestureRecognizers.Add(tap);
        }

        public void SetTeam(Team team)
        {
            Team = team;
            baseLayout.BackgroundColor = Controller.GetPrimaryColor(team);
            lblTeam.Text = team.CityName;
            // With no game config, cap space is passed as 0; that SetDescription branch does not
            // display it anyway.
            if (League.GameConfig == null)
                SetDescription(0, Team.NumberContract);
            else
                SetDescription(Team.CapSpace, Team.NumberContract);
            lblTeam.TextColor = Controller.GetTextColor(baseLayout.BackgroundColor);
            lblDesc.TextColor = Controller.GetTextColor(baseLayout.BackgroundColor);

            arrowLeft.BackgroundColor = Controller.GetComplementaryColor(team);
            arrowRight.BackgroundColor = Controller.GetComplementaryColor(team);

            // Arrow labels are black on white arrows and white on any other colour, to keep them
            // readable.
            if (arrowLeft.BackgroundColor == Color.White)
            {
                lblArrowLeft.TextColor = Color.Black;
                lblArrowRight.TextColor = Color.Black;
            }
            else
            {
                lblArrowLeft.TextColor = Color.White;
                lblArrowRight.TextColor = Color.White;
            }
        }

        /// <summary>
        /// Picks one of three formats: no game config gives "contracts/max | status"; no salary cap
        /// adds the stats; with a cap, the salary goes after the count. For example, 20 contracts
        /// with a maximum of 50 and no config gives "20/50 | " followed by the status.
        /// </summary>
        public void SetDescription(int salary, int contract)
        {
            if (League.GameConfig == null)
                lblDesc.Text = $"{contract}/{League.MaxContract} | {Team.Status.ToString()}";
            else if(!League.GameConfig.SalaryCap)
                lblDesc.Text = $"{contract}/{League.MaxContract} | {Team.Status.ToString()} | {Team.Stats.Fiche}";
            else
                lblDesc.Text = $"{contract}/{League.MaxContract} | {Conv.ToString(salary)} | {Team.Status.ToString()} | {Team.Stats.Fiche}";
        }

        /// <summary>
        /// SetGestures adds new recognizers on each call, so clear first when reassigning;
        /// otherwise one tap would move the team several times.
        /// </summary>
        public void ClearGestures()
        {
            arrowRight.GestureRecognizers.Clear();
            arrowLeft.GestureRecognizers.Clear();
        }

        public void SetGestures(List<Team> teams)
        {
            // Stores the list reference itself, so later changes to that list change how the
            // arrows cycle.
            TeamList = teams;
            
            TapGestureRecognizer recognizer = new TapGestureRecognizer();
            recognizer.Tapped += (sender, e) =>
            {
                SetTeam(GetNext(TeamList, Team, true));
                Observer.Invoke();
            };
            arrowRight.GestureRecognizers.Add( recognizer);

            TapGestureRecognizer recognizer2 = new TapGestureRecognizer();
            recognizer2.Tapped += (sender, e) =>
            {
                SetTeam(GetNext(TeamList, Team, false));
                Observer.Invoke();

            };
            arrowLeft.GestureRecognizers.Add(recognizer2);



        }

        /// <summary>
        /// Opens a TeamCard for whichever team is currently shown.
        /// </summary>
        void LongPress()
        {
            Controller.Push(new TeamCard(Team), true);
        }

        public void AddGesture(Action a)
        {
            OnClick = a;
        }

        /// <summary>
        /// Steps through the list with wraparound. With three teams, moving forward from index 2
        /// gives index 0, and moving backward from index 0 gives index 2. Moving forward from a
        /// team that is not in the list (IndexOf returns -1) gives the first team.
        /// </summary>
        Team GetNext(List<Team> list, Team current, bool plus)
        {
            Team result = null;
            if (plus)
            {
                var currentIndex = list.IndexOf(current);
                if (currentIndex + 1 == list.Count)
                    currentIndex = -1;
                currentIndex++;
                result = list[currentIndex];
            }
            else
            {
                var currentIndex = list.IndexOf(current);

                if (currentIndex == 0)
                    currentIndex = list.Count;
                currentIndex--;
                result = list[currentIndex];
            }

            return result;
        }

        public void SetObserver(Action observer)
        {
            this.Observer = observer;
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Color.Transparent; 
        }

        /// <summary>
        /// Lets controller input do the same thing as the arrow taps: left steps backward, right
        /// steps forward.
        /// </summary>
        public void Arrow(bool left)
        {
            SetTeam(GetNext(TeamList, Team, !left));
            Observer.Invoke();
        }

        /// <summary>
        /// Reads the arrowLayout visibility that is bound to ArrowVisible.
        /// </summary>
        public bool HasArrow()
        {
            return arrowLayout.IsVisible;
        }
    }
}
