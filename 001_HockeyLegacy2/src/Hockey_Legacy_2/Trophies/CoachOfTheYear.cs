/*
 * Picks the coach award winner by scanning employed major head coaches, keeping only those whose
 * team holds a playoff spot, and scaling each coach's current-season Points by a multiplier tied
 * to the team's Status. The highest scaled score wins. The player and team hooks return null, so
 * the winner comes only from GetWinner.
 */
using Hockey_Legacy_2.Model;
using System.Linq;

namespace Hockey_Legacy_2.Trophies
{
    [System.Serializable]
    public class CoachOfTheYear : Trophy
    {
        public CoachOfTheYear()
        {
            Name = "Coach of the Year Award";
            Description = "Awarded to the best coach of the year";
            ShortDesc = "CYA";

            Goalie = false;
            Team = false;
            Skater = false;
            Coach = true;
        }

        protected override object GetWinner()
        {
            HLMCore.Model.Coach Best = null;
            // Starting at 0 with a strict greater-than means a coach needs a positive score to be
            // picked, and ties keep the coach found first. If nobody qualifies, Best stays null
            // and null is returned.
            float SortHelper = 0;

            foreach (HLMCore.Model.Coach x in Hockey_Legacy_2.Model.League.CoachList.Where(x => x.Employed && x.EmployedRole == HLMCore.Model.CoachingRole.MajorHeadCoach))
            {
                Team t = Hockey_Legacy_2.Model.League.GetTeam(x.TeamId);

                if (t.IsPlayoffSpot())
                {
                    float mult = 1.0f;

                    // Enumerable here resolves to the Hockey_Legacy_2.Enumerable namespace,
                    // because the enclosing namespace is searched before the using directives.
                    // Example: 90 points on a Rebuilding team scores 99, which beats 105 points on
                    // an Elite team, scored at 94.5.
                    switch (t.Status)
                    {
                        case Enumerable.Status.Elite:
                            mult = 0.90f;
                            break;

                        case Enumerable.Status.Contender:
                            mult = 0.95f;
                            break;

                        case Enumerable.Status.Retooling:
                            mult = 1.05f;
                            break;

                        case Enumerable.Status.Rebuilding:
                            mult = 1.10f;
                            break;

                        default:
                            break;
                    }

                    float temps = x.GetCurrentSeasonStats().Points * mult;

                    if (temps > SortHelper)
                    {
                        SortHelper = temps;
                        Best = x;
                    }
                }
            }

            return Best;
        }

        protected override Player GetWinnerPlayer()
        {
            return null;
        }

        protected override Team GetWinnerTeam()
        {
            return null;
        }
    }
}
