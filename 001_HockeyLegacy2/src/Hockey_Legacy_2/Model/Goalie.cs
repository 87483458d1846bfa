/*
 * Represents a goalie as a Player whose overall comes from the Offense value alone. It maps
 * overall ratings to Potential tiers and team-need categories, and handles yearly resets, release
 * to free agency, rookie eligibility, copying and semicolon-delimited export. NewYear clears
 * per-season negotiation state, rebuilds season stat rows for players whose TeamID is below
 * League.UNSIGNED_RFA_TEAM_ID, and recomputes daily cap hits before it reassigns role and lineup
 * position. Several methods read static League state such as TeamList, Year and SeasonDays, so
 * that state must be loaded before they run.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class Goalie : Player
    {

        public Goalie()
        {
        }

        public Goalie(int id, int teamID, string firstName, string lastName, Position position,
                  Handed handed, Potential potential, Motivation motivation, int overall, int a, Contract contract, DateTime datetime, int[] drafted,
                  List<Trophy> tl, int height, int weight, Country country, float injuryResistance, int favoriteNumber, Motivation discipline)
                  : base(id, teamID, firstName, lastName, position, handed, potential, motivation, PlayerType.HYB, overall, 0, a, contract, datetime, drafted, tl, height, weight, country, injuryResistance, favoriteNumber, discipline)
        {
            IsProspect = false;
        }

        protected override int GetOverall()
        {
            // Offense is capped, so 100 or more reports 99: Offense 104 gives 99, while Offense 86
            // gives 86.
            if (Offense >= 100)
            {
                return 99;
            }
            else
            {
                return Offense;
            }
        }

        public void SetFreeAgent()
        {
            // A team with this TeamID must exist, or team[0] throws. The roster removal has to
            // happen before TeamID is overwritten, because the lookup uses the old ID.
            var team = League.TeamList.Where(x => x.ID == TeamID).ToList();

            team[0].GoalieList.Remove(this);

            ForcedUFA = true;
            TeamID = 100;
        }

        public void NewYear()
        {
            YearlyTradeCount = 0;
            AskingContract = null;

            DemandeContratFaiteS = false;
            DemandeContratFaiteL = false;

            // Unplayed season rows are removed first, so rows with no games don't pile up across
            // years. Fresh major-league and affiliate minor-league rows are then added for
            // League.Year.
            if (TeamID < League.UNSIGNED_RFA_TEAM_ID)
            {
                CareerStats.RemoveAll(x => x.GamePlayed == 0 && x.Type == HLMCore.Model.StatType.Season);
                AddStat(LeagueId.Major, TeamID, HLMCore.Model.StatType.Season, League.Year);
                AddStat(LeagueId.Minor, GetTeam().Affiliate, HLMCore.Model.StatType.Season, League.Year);
            }

            if (HasValidContract())
            {
                // The cap hit spreads the salary over the season: a salary of 2,000,000 over 200
                // days gives 10,000 per day. The float cast keeps the division from truncating.
                Contract.DailyCapHit = (float)Contract.Salary / League.SeasonDays;
            }

            if (AskingContract != null)
            {
                AskingContract.DailyCapHit = (float)AskingContract.Salary / League.SeasonDays;
            }

            SetRole();
            SetFavoriteLineupPosition();
        }

        protected override Potential GetGoodness(int o)
        {
            // The bands don't overlap, so at most one branch fires, and anything below 77 stays
            // Minor. For example, 83 gives Top9, 90 gives Elite and 95 gives Franchise.
            Potential r = Potential.Minor;

            if (o >= 77 && o <= 78)
            {
                r = Potential.Depth;
            }

            if (o >= 79 && o <= 81)
            {
                r = Potential.Bottom9;
            }

            if (o >= 82 && o <= 84)
            {
                r = Potential.Top9;
            }

            if (o >= 85 && o <= 87)
            {
                r = Potential.Top6;
            }

            if (o >= 88 && o <= 92)
            {
                r = Potential.Elite;
            }

            if (o >= 93)
            {
                r = Potential.Franchise;
            }

            return r;
        }

        public override int Need()
        {
            // Goodness of 0, Elite or Top6 yields 1100; every other tier yields 1200.
            int r = 1200;
            if (Goodness == 0 || Goodness == Potential.Elite || Goodness == Potential.Top6)
            {
                r = 1100;
            }
            return r;
        }

        protected override bool IsRookie()
        {
            // A rookie must be 25 or younger, have no earlier major season with 25 or more games,
            // and have fewer than two earlier seasons with 6 or more games.
            bool limA = Age <= 25;
            bool limB = true;
            bool limC = true;

            var listStats = CareerStats.Where(x => x.Type == HLMCore.Model.StatType.Season && x.League == LeagueId.Major).ToList();
            // Both loops stop at Count() - 1, so the last major season row in the list is left out
            // of the checks.
            for (int i = 0; i < listStats.Count() - 1 && limB; i++)
            {
                if (listStats[i].GamePlayed >= 25)
                {
                    limB = false;
                }
            }

            // ct counts seasons with at least 6 games, and reaching 2 ends eligibility. For
            // example, earlier seasons of 10, 3 and 8 games give ct 2, so limC becomes false.
            int ct = 0;
            for (int i = 0; i < listStats.Count() - 1 && limC; i++)
            {
                if (listStats[i].GamePlayed >= 6)
                {
                    ct++;
                }
                if (ct >= 2)
                {
                    limC = false;
                }
            }

            return limA && limB && limC;
        }

        public override NeedSurplus GetCorrespondance()
        {
            var r = NeedSurplus.Null;

            // An overall of 85 or more counts as a starting goalie and 77 to 84 as a backup; below
            // 77 the method returns NeedSurplus.Null.
            if (Overall >= 85)
            {
                r = NeedSurplus.StartingGoalie;
            }
            else
            if (Overall < 85 && Overall >= 77)
            {
                r = NeedSurplus.BackupGoalie;
            }

            return r;
        }

        public override string ToString() => $"{FirstName} {LastName}";

        /// <summary>
        /// The copy is rebuilt from the raw OOffense and Augmentation values with an empty trophy
        /// list, so trophies don't carry over. The initializer then copies the flags and face data.
        /// </summary>
        public override Player Copy() => new Goalie(ID, TeamID, FirstName, LastName, Position, Handed, Potential, Motivation, OOffense, Augmentation, Contract,
                Birthday, Drafted, new List<Trophy>(), Height, Weight, Country, InjuryResistance, FavoriteNumber, Discipline)
        {
            QA = QA,
            Custom = Custom,
            Edited = Edited,
            NeedGeneratedFace = NeedGeneratedFace,
            FacePath = FacePath
        };

        public string ToText()
        {
            string d = ";";
            // Fields are written in a fixed order that any reader must match. Potential is shifted
            // down by one and clamped at 0, and Discipline is shifted down by one. When there is
            // no contract, the line writes League.YEAR, a length of 0 and a salary of 0.
            return ID + d + FirstName + d + LastName + d + (Height) + d + (Weight) + d + (Birthday.Year) + d +
                (Birthday.Month) + d + (Birthday.Day) + d +
                Drafted[0] + d + Drafted[1] + d + Drafted[2] + d + Position + d + Handed + d + Drafted[3] + d + TeamID + d + (Country) + d + OOffense + d + ODefense + d +
                (Math.Max(0, Conv.ToInt(Potential) - 1)) + d + (Conv.ToMotivationInt(Motivation.ToString())) + d + (Contract == null ? League.YEAR : Contract.YearSigned) + d
                + (Contract == null ? 0 : Contract.Lenght) + d + (Contract == null ? 0 : Contract.Salary) + d + (Conv.ToLoadInt(PlayerType)) + d + InjuryResistance + d +
                FavoriteNumber + d + ((int)Discipline - 1);
        }
    }
}
