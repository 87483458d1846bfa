/*
 * Skater models a non-goalie player on top of Player, turning its offense and defense ratings into
 * an overall score and a position-dependent tier. It maps the Goodness tier to a numeric roster
 * need and a line or pair slot, resets per-season state each new year and moves a player to free
 * agency. It also decides rookie status, clones itself, writes a semicolon-separated record and
 * totals goals. Most methods read or change shared static League state (TeamList, Year,
 * SeasonDays) and the player's CareerStats list, so they depend on that state being loaded first.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
	[Serializable]
	public class Skater : Player
	{
		public Skater()
		{
		}

		public Skater(int id, int teamID, string firstName, string lastName, Position position, Handed handed, Potential potential, Motivation motivation,
            PlayerType playerType, int offense, int defense, int a, Contract contract, DateTime datetime, int[] drafted, List<Trophy> tl, int height, int weight,
            Country country, float injuryResistance, int favoriteNumber, Motivation discipline) : base( id, teamID,  firstName,  lastName,  position,  handed,  potential,  motivation,
             playerType,  offense,  defense,  a,  contract,  datetime,  drafted,  tl,  height,  weight,
             country,  injuryResistance,  favoriteNumber,  discipline)
        {
            TeamID = teamID;
            // Every skater built through this constructor starts out as a non-prospect.
            IsProspect = false;
        }

        protected override int GetOverall()
        {
            // Defense is weighted 2% more than offense and the cast truncates; for example offense
            // 80 and defense 90 gives (80 + 91.8) / 2 = 85.9, which becomes 85.
            int ouverall = (int)((this.Offense + this.Defense * 1.02) / 2);
            // Clamps the score so an overall never exceeds 99.
            if (ouverall >= 100)
            {
                ouverall = 99;
            }

            return ouverall;
        }
		public void SetFreeAgent()
		{
			// Precondition: TeamID must match a team in League.TeamList, or list[0] throws on the
			// empty result.
			List<Team> list = League.TeamList.Where((Team x) => x.ID == TeamID).ToList();
			list[0].SkaterList.Remove(this);
			ForcedUFA = true;
			OnRoster = false;
			OnLineUp = false;
			// TeamID is changed only after the lookup above, because the lookup needs the old team
			// ID.
			TeamID = 100;  
		}

		public void NewYear()
		{
			YearlyTradeCount = 0;
			AskingContract = null;
			DemandeContratFaiteS = false;
			DemandeContratFaiteL = false;
			// Only players whose team ID is below UNSIGNED_RFA_TEAM_ID get new season stat rows.
			if (TeamID < League.UNSIGNED_RFA_TEAM_ID)
			{
				// Season rows with zero games are dropped before the new rows are added for
				// League.Year, one for the major league under TeamID and one for the minor league
				// under the team's affiliate.
				CareerStats.RemoveAll((Stats x) => x.GamePlayed == 0 && x.Type == StatType.Season);
				AddStat(LeagueId.Major, TeamID, StatType.Season, League.Year);
                AddStat(LeagueId.Minor, GetTeam().Affiliate, StatType.Season, League.Year);
			}
            // At 40 or older resistance is forced to 3; from 33 to 39 it is clamped into [2, 3],
            // so 4.5 becomes 3 and 1.2 becomes 2.
            if (Age >= 40)
            {
                InjuryResistance = 3;
            }
            else if (Age >= 33)
            {
                InjuryResistance = Math.Min(3, Math.Max(2, InjuryResistance));
            }
            if(HasValidContract())
            {
                // The salary is spread evenly over the season; a salary of 820000 over 82 season
                // days gives a daily cap hit of 10000.
                this.Contract.DailyCapHit = (float)Contract.Salary / (float)League.SeasonDays;
            }
            if(AskingContract != null)
            {
                this.AskingContract.DailyCapHit = (float)AskingContract.Salary / (float)League.SeasonDays;
            }
            SetRole();
            SetFavoriteLineupPosition();
        }

        /// <summary>
        /// Forward tiers: 76 or less is Depth, 77-80 Bottom9, 81-84 Top9, 85-87 Top6, 88-92 Elite,
        /// 93 and up Franchise. Defensemen reach each tier at lower scores, and only exactly 76 is
        /// Depth, so below 76 they stay Minor. An 83 is Top9 for a forward but Top6 for a
        /// defenseman.
        /// </summary>
        protected override Potential GetGoodness(int o)
		{
			Potential goodness = Potential.Minor;
			if (Position != Position.D)
			{
				if (o <= 76)
				{
					goodness = Potential.Depth;
				}
				if (o >= 77 && o <= 80)
				{
					goodness = Potential.Bottom9;
				}
				if (o >= 81 && o <= 84)
				{
					goodness =Potential.Top9;
				}
				if (o >= 85 && o <= 87)
				{
					goodness = Potential.Top6;
				}
				if (o >= 88 && o <= 92)
				{
					goodness = Potential.Elite;
				}
				if (o >= 93)
				{
					goodness = Potential.Franchise;
				}
			}
			else
			{
				if (o == 76)
				{
					goodness = Potential.Depth;
				}
				if (o >= 77 && o <= 78)
				{
					goodness = Potential.Bottom9;
				}
				if (o >= 79 && o <= 82)
				{
					goodness = Potential.Top9;
				}
				if (o >= 83 && o <= 86)
				{
					goodness =Potential.Top6;
				}
				if (o >= 87 && o <= 92)
				{
					goodness =Potential.Elite;
				}
				if (o >= 93)
				{
                    goodness =Potential.Franchise;
				}
			}
			return goodness;
		}

        /// <summary>
        /// Each position and tier pair sets n in exactly one branch, so the order of the checks
        /// does not change the result. For example a Top6 LW gives 300, an Elite C 200, a Depth RW
        /// 700 and a Top9 D 1000. A Minor defenseman matches no branch and returns 0.
        /// </summary>
        public override int Need()
        {
            int n = 0;
            if (Goodness == Hockey_Legacy_2.Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
            {
                if (this.Position == Position.C)
                {
                    n = 200;
                }
            }

            if (Goodness == Enumerable.Potential.Top6)
            {
                if (this.Position == Position.C)
                {
                    n = 400;
                }
            }

            if (Goodness == Enumerable.Potential.Top9)
            {
                if (this.Position == Position.C)
                {
                    n = 600;
                }
            }

            if (Goodness == Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
            {
                if (this.Position == Position.LW || this.Position == Position.RW)
                {
                    n = 100;
                }
            }

            if (Goodness == Enumerable.Potential.Top6)
            {
                if (this.Position == Position.LW || this.Position == Position.RW)
                {
                    n = 300;
                }
            }

            if (Goodness == Enumerable.Potential.Top9)
            {
                if (this.Position == Position.LW || this.Position == Position.RW)
                {
                    n = 500;
                }
            }

            if (this.Position != Position.D)
            {
                if (Goodness == Enumerable.Potential.Bottom9 || Goodness == Enumerable.Potential.Depth || Goodness == Enumerable.Potential.Minor)
                {
                    n = 700;
                }
            }

            if (Goodness == Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
            {
                if (this.Position == Position.D)
                {
                    n = 800;
                }
            }

            if (Goodness == Enumerable.Potential.Top6)
            {
                if (this.Position == Position.D)
                {
                    n = 900;
                }
            }

            if (Goodness == Enumerable.Potential.Top9 || Goodness == Enumerable.Potential.Bottom9 || Goodness == Enumerable.Potential.Depth)
            {
                if (this.Position == Position.D)
                {
                    n = 1000;
                }
            }
            return n;
        }

        /// <summary>
        /// Defensemen in the third pair are chosen by an Overall of 77 to 82, not by tier. Forwards
        /// in Depth or Minor, and defensemen outside every case, return NeedSurplus.Null.
        /// </summary>
        public override NeedSurplus GetCorrespondance()
        {
            NeedSurplus n = NeedSurplus.Null;
            if (Position == Position.D)
            {
                if (Goodness == Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
                {
                    n = NeedSurplus.FirstPair;
                }
                else if (Goodness == Enumerable.Potential.Top6)
                {
                    n = NeedSurplus.SecondPair;
                }
                else if (this.Overall <= 82 && this.Overall >= 77)
                {
                    n = NeedSurplus.ThirdPair;
                }
            }
            else if (Position == Position.C)
            {
                if (Goodness == Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
                {
                   n = NeedSurplus.FirstLineCenter;
                }
                else if (Goodness == Enumerable.Potential.Top6)
                {
                    n = NeedSurplus.SecondLineCenter;
                }
                else if (Goodness == Enumerable.Potential.Top9)
                {
                    n = NeedSurplus.Top9Center;
                }
                else if(Goodness == Enumerable.Potential.Bottom9)
                {
                    n = NeedSurplus.FourthLine;
                }
            }
            else
            {
                if (Goodness == Enumerable.Potential.Franchise || Goodness == Enumerable.Potential.Elite)
                {
                    n = NeedSurplus.FirstLineWinger;
                }
                if (Goodness == Enumerable.Potential.Top6)
                {
                    n = NeedSurplus.SecondLineWinger;
                }
                if (Goodness == Enumerable.Potential.Top9)
                {
                    n = NeedSurplus.Top9Winger;
                }
                else if (Goodness == Enumerable.Potential.Bottom9)
                {
                    n = NeedSurplus.FourthLine;
                }
            }

            return n;
        }


        protected override bool IsRookie()
        {
            // With stats enabled, or when the league year differs from League.YEAR, rookie status
            // comes from game history; otherwise it comes from age and overall alone.
            if(League.Year != League.YEAR || League.GameConfig.EnableStats)
            {
                bool age25OrLess = this.Age <= 25;
                bool allSeasonUnder25Games = true;
                bool bothSeasonUnder6 = true;
                // Both loops stop at Count - 1, so the last major-league season row in the list is
                // never examined.
                List<Stats> pro = this.CareerStats.Where(x => x.Type == StatType.Season && x.League == LeagueId.Major).ToList();

                for (int j = 0; j < pro.Count - 1 && allSeasonUnder25Games; j++)
                {
                    if(pro[j].GamePlayed >= 25)
                    {
                        allSeasonUnder25Games = false;
                    }
                }
                int count = 0;
                // A season counts once it has 6 or more games, and two such seasons end rookie
                // status. For example, earlier seasons of 10 and 8 games make count reach 2.
                for (int j = 0; j < pro.Count - 1 && bothSeasonUnder6; j++)
                {
                    if (pro[j].GamePlayed >= 6)
                    {
                        count++;
                    }

                    if (count >= 2)
                    {
                        bothSeasonUnder6 = false;
                    }
                }

                // The non-short-circuit & gives the same result as && here, since all three flags
                // are already computed.
                return age25OrLess & allSeasonUnder25Games & bothSeasonUnder6;
            }
            else
            {
                // The fallback rule treats a skater as a rookie at age 23 or less with an overall
                // of 85 or less.
                bool age23OrLess = this.Age <= 23;
                bool under85OverallRating = this.Overall <= 85;
                return age23OrLess && under85OverallRating;
            }
        }

        public override string ToString()
        {
            return string.Concat(this.FirstName, " ", this.LastName);
        }

        public override Player Copy()
        {
            // The copy gets an empty trophy list, and the original OOffense and ODefense values
            // are passed in. QA, Custom, Edited and the face fields go in the initializer because
            // the constructor does not take them.
            return new Skater(ID, TeamID, FirstName, LastName, Position, Handed, Potential, Motivation, PlayerType, OOffense, ODefense,
                this.Augmentation, this.Contract, this.Birthday, this.Drafted, new List<Trophy>(), Height, Weight, Country, InjuryResistance, FavoriteNumber, this.Discipline)
            { QA = this.QA, Custom = this.Custom, Edited = this.Edited, NeedGeneratedFace = NeedGeneratedFace, FacePath = FacePath };
        }

        public string ToText()
        {
            string sep = ";";
            // Field order is fixed. Drafted must hold at least four entries, with Drafted[3]
            // written after Handed rather than beside the first three. Potential is written as its
            // converted value minus one, floored at 0, and Discipline as its enum value minus one.
            // A null contract is written as year League.YEAR, length 0 and salary 0.
            return this.ID + sep + this.FirstName + sep + this.LastName + sep + this.Height + sep + this.Weight + sep + this.Birthday.Year + sep + this.Birthday.Month + sep + this.Birthday.Day + sep + this.Drafted[0] + sep + this.Drafted[1] + sep + this.Drafted[2] + sep + this.Position + sep + this.Handed + sep + this.Drafted[3] + sep +
                this.TeamID + sep + this.Country + sep + this.OOffense + sep + this.ODefense + sep + Math.Max(0, Conv.ToInt(Potential) - 1) + sep + Conv.ToMotivationInt(this.Motivation.ToString()) + sep + (this.Contract == null ? League.YEAR : this.Contract.YearSigned) + sep + (this.Contract == null ? 0 : this.Contract.Lenght)
                + sep + (this.Contract == null ? 0 : this.Contract.Salary) + sep + Conv.ToLoadInt(this.PlayerType) + sep + this.InjuryResistance + sep + this.FavoriteNumber + sep + ((int)Discipline-1);
        }

        public int GetCareerGoalsCount(bool playoffs)
        {
            // The flag picks playoff rows or regular-season rows across every league, with no
            // league filter, and no rows gives 0.
            List<Stats> stats = playoffs ? CareerStats.Where(x => x.Type == StatType.Playoffs).ToList() : CareerStats.Where(x => x.Type == StatType.Season).ToList();
            if (stats.Count > 0)
            {
                return stats.Sum(x => x.Goal);
            }
            else
            {
                return 0;
            }
        }

        public int GetSeasonGoalsCount()
        {
            // Counts goals from the current season's major-league stats only.
            return ThisYearStats(LeagueId.Major).Goal;
        }
    }
}
