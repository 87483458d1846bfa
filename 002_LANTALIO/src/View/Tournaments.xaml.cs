/*
 * Builds a page listing each league tournament as a clickable card, split into an active section
 * and an inactive or ended section. The constructor renders the base page, then for each
 * tournament derives a status label, wires a click that opens a TournamentCard, and adds the card
 * to the gamepad navigation grid before selecting the first cell. SetGameController lets the left
 * stick's vertical axis scroll the page.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Control;
using LANTALIO.Visual;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tournaments : HLMPage
    {
        public Tournaments() : base(true)
        {
            InitializeComponent();
            Render();
            foreach (HLMCore.Model.Tournament t in Hockey_Legacy_2.Model.League.Tournaments)
            {
                var card = new Renderer.SimpleCardItem();
                // The start-date label stays for any status not matched below, such as Inactive.
                string statusText = "Starting on " + t.StartDate.ToShortDateString();
                if (t.Status == HLMCore.Model.TournamentStatus.Started)
                { 
                    statusText = "Active";
                } else if (t.Status == HLMCore.Model.TournamentStatus.Preliminary)
                {
                    statusText = "Preliminary Rounds";
                } else if (t.Status == HLMCore.Model.TournamentStatus.Elimination)
                {
                    statusText = "Elimination Rounds";
                }
                else if (t.Status == HLMCore.Model.TournamentStatus.Ended)
                {
                    // Relies on Winner holding at least one entry once the tournament has ended,
                    // since Last() throws on an empty sequence.
                    statusText = "Winner : " + t.Winner.Last().City;
                }
                card.Build(t.Name, statusText, false);
                // The foreach variable is fresh per iteration, so each card opens its own
                // tournament.
                card.OnClick = () =>
                {
                    Controller.Push(new TournamentCard(t, 0), true);
                };
                // The active section stays hidden unless some tournament has a status other than
                // Inactive or Ended.
                if (t.Status == HLMCore.Model.TournamentStatus.Inactive || t.Status == HLMCore.Model.TournamentStatus.Ended)
                {
                    inactiveLayout.Children.Add(card);
                } else
                {
                    activeLayout.IsVisible = true;
                    blockActive.IsVisible = true;
                    activeLayout.Children.Add(card);
                }
                // Each card is its own row, so navigation moves card by card in loop order across
                // both sections.
                GameControllerArray.AddRow(new List<IGameController> { card });
            }
            GameControllerArray.SetActive(0, 0);
        }
        private void SetGameController()
        {
            LeftThumbStick = (float x, float y) =>
            {
                LayoutFactory.ScrollViewScroll(xLayout, svstk, y);
            };
            GameControllerArray.ScrollView = xLayout;
        }
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
        }
        public override void SetText()
        {
            Title = "Tournaments";
            Controller.SetTitle(Title);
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
