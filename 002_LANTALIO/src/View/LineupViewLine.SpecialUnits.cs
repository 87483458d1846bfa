/*
 * Keeps the lineup page in step with team changes and fills its special-teams panels. On a team
 * change it rebuilds the list of other teams, clears touch state on four badges, reruns
 * Constructor and then moves Team to its counterpart in the active league before SetTeamData
 * refreshes the view. The power-play and penalty-kill methods mark the active unit's badge and
 * load that unit's players slot by slot.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    public partial class LineupViewLine : HLMPage, IOnTeamChanged
    {
        public override void OnTeamChanged()
        {
            // Excludes the user's own team and sorts the rest by city name.
            TeamList = League.ActiveTeamsList.Where(x => x.ID != UserTeam.ID).OrderBy(x => x.CityName).ToList();
            this.FromLeague = League.ActiveLeague;

            this.bdLineContract.ClearTouch();
            this.bdLineOverall.ClearTouch();
            this.bdOffensePotential.ClearTouch();
            this.bdLineStats.ClearTouch();

            Constructor();
            
            
            // In the minor league the counterpart is the team whose ID equals Team.Affiliate.
            // Otherwise it is the team whose Affiliate points back at Team.ID. First throws
            // InvalidOperationException if no team matches.
            if (League.ActiveLeague == LeagueId.Minor)
            {
                Team = League.MinorTeamList.First(x => x.ID == Team.Affiliate);
            }
            else
            {
                Team =  League.TeamList.First(x => x.Affiliate == Team.ID);
            }
            // Runs after the reassignment, so the view shows the counterpart team.
            SetTeamData();
        }
        
        
        public override void SetText()
        {
        }

        public override void SetColors()
        {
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

        

        private void SetPowerPlayView()
        {
            // Any value other than 1, for example 2 or 0, activates the second unit's badge.
            if (this.ActivePowerPlayUnit == 1)
            {
                badgePP1.SetActive(true);
                badgePP2.SetActive(false);
            }
            else
            {
                badgePP1.SetActive(false);
                badgePP2.SetActive(true);
            }
            
            // Slots 0 to 4 fill the five power-play controls, each passed 0 as its second
            // argument.
            this.PP1_L.SetPlayer(this.Team.LineUp.GetPowerPlay(0, this.ActivePowerPlayUnit), 0);
            this.PP2_L.SetPlayer(this.Team.LineUp.GetPowerPlay(1, this.ActivePowerPlayUnit), 0);
            this.PP3_L.SetPlayer(this.Team.LineUp.GetPowerPlay(2, this.ActivePowerPlayUnit), 0);
            this.PP4_L.SetPlayer(this.Team.LineUp.GetPowerPlay(3, this.ActivePowerPlayUnit), 0);
            this.PP5_L.SetPlayer(this.Team.LineUp.GetPowerPlay(4, this.ActivePowerPlayUnit), 0);
        }
        
        private void SetPenaltyKillView()
        {
            if (this.ActivePenaltyKillUnit == 1)
            {
                badgePK1.SetActive(true);
                badgePK2.SetActive(false);
            }
            else
            {
                badgePK1.SetActive(false);
                badgePK2.SetActive(true);
            }
            
            // Penalty kill uses four slots, 0 to 3.
            this.PK1_L.SetPlayer(this.Team.LineUp.GetPenaltyKill(0, this.ActivePenaltyKillUnit), 0);
            this.PK2_L.SetPlayer(this.Team.LineUp.GetPenaltyKill(1, this.ActivePenaltyKillUnit), 0);
            this.PK3_L.SetPlayer(this.Team.LineUp.GetPenaltyKill(2, this.ActivePenaltyKillUnit), 0);
            this.PK4_L.SetPlayer(this.Team.LineUp.GetPenaltyKill(3, this.ActivePenaltyKillUnit), 0);
        }

        protected override void OnDisappearing()
        {
            // Restores the toolbar color before the base class handles disappearing.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }
    }
}
