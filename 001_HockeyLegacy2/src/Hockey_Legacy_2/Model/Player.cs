/*
 * Models a hockey player in a league simulation: ratings, contract, injuries, stats, jersey
 * numbers and development, with subclasses supplying overall, goodness, rookie status, need and
 * copying. Most methods read static League state (Today, Year, SalaryCap, TeamList, GameConfig,
 * the shared Generator), so results depend on the game date and consume random draws. Contract
 * talks use a cached AskingContract from SetAskContract, priced per term by GetMoneyFromYear;
 * ContractOffer queues offers that FreeAgencyChoose later settles. GenerateProgressionInformations
 * plans development into queues that ProgressionNaturelle pops one entry per Progression call, and
 * Progression clears AskingContract so asks are rebuilt.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Trophies;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Hockey_Legacy_2.Model
{
  /// <summary>
  /// Abstract base for every player kind: derived classes supply GetOverall, GetGoodness, IsRookie,
  /// Need, GetCorrespondance and Copy. Many properties below have a computed getter and an empty
  /// setter, so any value written to them is discarded and reads always recompute from current
  /// state.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("{ToString()}")]
  public abstract class Player
  {
    //ATTRIBUTES
    public String FaceId { get; set; }
    /// <summary>
    /// Filled together with FaceId by GenerateFace, which builds the path from the fake face pack
    /// folder and the drawn id.
    /// </summary>
    public String FacePath { get; set; }
    public int ID { get; set; }
    public int RookieFaceId { get; set; }
    public int TeamID { get; set; }
    public String FirstName { get; set; }
    /// <summary>
    /// Takes the first character of FirstName plus ". ", so an empty FirstName makes the string
    /// indexer throw.
    /// </summary>
    public String ShortFirstName { get { return GetShortFirstName(); } set { } }
    public String FullName { get { return FirstName + " " + LastName; } set { } }
    /// <summary>
    /// No space is inserted here because ShortFirstName already ends with ". ", e.g. "J. " +
    /// "Smith" gives "J. Smith".
    /// </summary>
    public String ShortName { get { return ShortFirstName + LastName; } set { } }
    public String OriginalFirstName { get; set; }
    public String OriginalLastName { get; set; }
    /// <summary>
    /// Every read draws a fresh value from 0 to 999 from the shared League.Generator, so two reads
    /// rarely agree and each read advances the shared random sequence.
    /// </summary>
    public int Random { get { return League.Generator.Next(0, 1000); } set { } }
    public bool NeedGeneratedFace { get; set; }
    public String LastName { get; set; }
    public Position Position { get; set; }
    public Potential Potential { get; set; }
    /// <summary>
    /// Recomputed on every read from the current Overall through the derived GetGoodness, so it
    /// moves whenever ratings or Augmentation change.
    /// </summary>
    public Potential Goodness { get { return GetGoodness(Overall); } set { } }
    public Motivation Motivation { get; set; }
    public Motivation Discipline { get; set; }
    /// <summary>
    /// Runs the full GetValue(Contract, 0) calculation on each read, including team and trade block
    /// lookups, so repeated reads in a loop repeat that work.
    /// </summary>
    public int Value { get { return GetValue(); } set { } }
    public int OOffense { get; set; }
    public int ODefense { get; set; }
    /// <summary>
    /// Combines the stored rating with the stats-based Augmentation and caps at 99, e.g. OOffense
    /// 97 with Augmentation 3 gives 99; there is no lower clamp, so a negative Augmentation can
    /// lower it.
    /// </summary>
    public int Offense { get { return Math.Min(99, OOffense + Augmentation); } private set { } }
    public int Defense { get { return Math.Min(99, ODefense + Augmentation); } private set { } }
    public bool Retired { get; set; }
    public int RetirementAge { get; set; }
    /// <summary>
    /// Injury-adjusted ratings: subtract the summed RatingPenalty of current injuries (only while
    /// OnInjuryReserve is 0) and are not clamped at zero.
    /// </summary>
    public int POffense { get { return Offense - GetInjuryPenalty(); } private set { } }
    public int PDefense { get { return Defense - GetInjuryPenalty(); } private set { } }
    public int POverall { get { return Overall - GetInjuryPenalty(); } private set { } }
    /// <summary>
    /// Written by Progression just before ratings change; GetDeltaOverall treats 0 as "no earlier
    /// value" and returns 0.
    /// </summary>
    public int PreviousOverall { get; set; }
    /// <summary>
    /// Progression appends the overall it saw at each call; GetMaxOverall takes the peak of this
    /// list for Reorientation.
    /// </summary>
    public List<int> OverallHistory { get; set; }
    public int Augmentation { get; set; }
    public int Overall { get { return GetOverall(); } set { } }
    public PlayerType PlayerType { get; set; }
    public Handed Handed { get; set; }
    public DateTime Birthday { get; set; }
    public bool OnRoster { get; set; }
    /// <summary>
    /// Counts half the salary only for contracts of at least 1,075,000 on uninjured players, e.g.
    /// 2,000,000 gives 1,000,000; any other case gives 0.
    /// </summary>
    public float EstimatedMinorSalary
    {
      get
      {
        // The 325,000 floor in the next line is compared with half of a salary already at least
        // 1,075,000, i.e. at least 537,500.
        if (Contract != null && Contract.Salary >= 1075000 && Injuries.Count == 0)
          return Math.Max(Convert.ToInt32(Contract.Salary * 0.5f), 325000);
        return 0;
      }
      set { }
    }
    public bool OnLineUp { get; set; }
    /// <summary>
    /// Recomputed from Birthday against League.Today on each read, so it changes as the game date
    /// advances.
    /// </summary>
    public int Age { get { return GetAge(); } set { } }
    public Contract Contract { get; set; }
    public Contract AskingContract { get; set; }
    /// <summary>
    /// Derived on every read by GetContractType, so it follows Age, Contract, ForcedUFA and
    /// HadContract without being stored.
    /// </summary>
    public ContractType ContractType { get { return GetContractType(); } set { } }
    public bool QA { get; set; }
    public bool ForcedUFA { get; set; }
    public List<int[]> TeamBuyout { get; set; }
    public bool Custom { get; set; }
    public bool Edited { get; set; }
    public String PotentialString { get { return GetPotentialString(); } set { } }
    /// <summary>
    /// Age-only test through RFANow (26 or younger); it ignores the contract, unlike IsRFA.
    /// </summary>
    public bool RFA { get { return RFANow(); } set { } }
    public bool HadContract { get; set; }
    public int FavoriteNumber { get; set; }
    public int Number { get; private set; }
    public List<int[]> Numbers { get; set; }
    public List<Injury> Injuries { get; set; }
    public bool Injured { get { return Injuries.Count > 0; } }
    /// <summary>
    /// 0 = Not on the reserve |
    /// 1 = Felt injured last night
    /// </summary>
    public int OnInjuryReserve { get; set; }
    /// <summary>
    /// Each generated injury adds 0.075, 0.15 or 0.25 here and InjuryGenerator caps the total at 3;
    /// GetInjuryResistance exposes the floored integer.
    /// </summary>
    public float InjuryResistance { get; set; }
    public bool OnATournament { get; set; }
    public bool HasOfferSheet { get; set; }
    public List<Stats> CareerStats { get; set; }
    /// <summary>
    /// First current-year regular-season line whose team equals TeamID; null when the player has no
    /// such line, which Progression checks before reading GamePlayed.
    /// </summary>
    public Stats YearStats
    {
      get { return CareerStats.FirstOrDefault(x => x.Season == League.Year && x.Type == StatType.Season && x.Team == TeamID); }
      set { }
    }
    /// <summary>
    /// Same halving rule as EstimatedMinorSalary but without the injury test, and contracts under
    /// 1,075,000 count in full, e.g. 900,000 stays 900,000 while 3,000,000 becomes 1,500,000.
    /// </summary>
    public int SimulatedCapHit
    {
      get
      {
        if (Contract != null)
        {
          if (Contract.Salary >= 1075000)
            return Math.Max(Convert.ToInt32(Contract.Salary * 0.5f), 325000);
          return Contract.Salary;
        }
        return 0;
      }
      private set { }
    }
    /// <summary>
    /// True only for a temporary contract held by a team other than the UFA pool; a null contract
    /// gives false.
    /// </summary>
    public bool IsRFA { get { return Contract != null ? Contract.Temporary && TeamID != League.UFA_TEAM_ID : false; } set { } }
    //Decision IA
    public bool DemandeContratFaiteS { get; set; }
    /// <summary>
    /// Request flags for GetLenghtRequest (L) and GetSalaryRequest (S); once set, those methods
    /// skip their calculation, and HasAskContractError clears both.
    /// </summary>
    public bool DemandeContratFaiteL { get; set; }
    /// <summary>
    /// Rate table set by GetSalaryRequest: three entries of 100 for a first contract, otherwise
    /// eight entries chosen by age, level gap and tier.
    /// </summary>
    public int[] TauxSalaire { get; set; }
    public bool WantTwoWay { get; set; }
    /// <summary>
    /// Offers accepted by ContractOffer wait here until FreeAgencyChoose picks one and clears the
    /// list.
    /// </summary>
    public List<Contract> Offers { get; set; }
    //Decision IA
    public bool AutoGenerated { get; set; }
    /// <summary>
    /// GetDraft reads it as year, round, pick within the round and drafting team id; a year of 1950
    /// or earlier is shown as undrafted.
    /// </summary>
    public int[] Drafted { get; set; }
    public List<Trophy> TrophyList { get; set; }
    public int Height { get; set; }
    public int Weight { get; set; }
    public Country Country { get; set; }
    public int OffensiveWeight { get { return GetOffensiveWeight(); } set { } }
    public bool Rookie { get { return IsRookie(); } set { } }
    public bool IsProspect { get; set; }
    public NeedSurplus Correspondance { get { return GetCorrespondance(); } set { } }
    public List<History> History { get; set; }

    public bool CanBeOnALineUp { get; set; }

    public Role Role { get; set; }
    public int TradeRoleValue { get; set; }

    public List<List<int>> FavoritesLineupPosition { get; set; }

    public bool ExpansionEligible { get; set; }

    public bool ExpansionProtected { get; set; }

    public bool OnTournament { get; set; }
    /// <summary>
    /// True for a valid contract whose player Value is 100 or less while the salary is at least
    /// 3.5% of the cap, e.g. 2,800,000 or more under an 80,000,000 cap; Retire doubles the per-year
    /// contract deduction for such players.
    /// </summary>
    public bool HasBadContract
    {
      get => HasValidContract() && Value <= 100 && Contract.Salary >= League.SalaryCap * 0.035f;
      private set {  }
    }

    //player progression logic v2
    public int MaxOverall { get; set; }
    /// <summary>
    /// Value None means no curve chosen yet; GenerateProgressionInformations draws one only in that
    /// case, so the curve stays fixed across later calls.
    /// </summary>
    public ProgressionCurve ProgressionCurve { get; set; }
    /// <summary>
    /// Planned rating change per step, consumed from the front by ProgressionNaturelle and added to
    /// both OOffense and ODefense.
    /// </summary>
    public List<int> NaturalProgression { get; set; }
    public List<Potential> PotentialProgression { get; set; }
    public List<Motivation> MotivationProgression { get; set; }
    public Potential OriginalPotential { get; set; }
    public Motivation OriginalMotivation { get; set; }
    /// <summary>
    /// When its magnitude exceeds ProgressionPointThreshold, ProgressionNaturelle converts it into
    /// one rating point up or down and moves it back toward zero by the threshold.
    /// </summary>
    public float ProgressionPoint { get; set; }
    /// <summary>
    /// Only the parameterized constructor sets it (to 1100); with the parameterless constructor it
    /// starts at 0, so any nonzero ProgressionPoint passes the threshold test.
    /// </summary>
    private int ProgressionPointThreshold { get; set; }

    /// <summary>
    /// IsTradeable allows a trade only while this is below 3.
    /// </summary>
    public int YearlyTradeCount { get; set; }

    /// <summary>
    /// Adds 20 above overall 86, plus age and half the overall with integer division, e.g. overall
    /// 90 at age 30 gives 20 + 30 + 45 = 95.
    /// </summary>
    public int LeaderShip => (Overall > 86 ? 20 : 0) + Age + Overall/2;

    //CONSTRUCTORS
    public Player() { }

    /// <summary>
    /// Ratings and position are assigned before SetRole and SetFavoriteLineupPosition because both
    /// read Overall through the abstract GetOverall, which dispatches to the derived class even
    /// though its constructor body has not run yet.
    /// </summary>
    public Player(int id, int teamID, String firstName, String lastName, Position position,
        Handed handed, Potential potential, Motivation motivation, PlayerType playerType, int offense,
        int defense, int a, Contract contract, DateTime datetime, int[] drafted,
        List<Trophy> tl, int height, int weight, Country country, float injuryResistance, int favoriteNumber, Motivation discipline)
    {
      ID = id;
      TeamID = teamID;
      FirstName = firstName;
      LastName = lastName;
      Position = position;
      Handed = handed;
      Potential = potential;
      Motivation = motivation;
      PlayerType = playerType;
      OOffense = offense;
      ODefense = defense;
      Augmentation = a;
      OnRoster = false;
      OnLineUp = false;
      Contract = contract;
      Birthday = datetime;
      AskingContract = null;
      TeamBuyout = new List<int[]>();
      AutoGenerated = false;
      DemandeContratFaiteS = false;
      DemandeContratFaiteL = false;
      WantTwoWay = false;
      Offers = new List<Contract>();
      Drafted = drafted;
      TrophyList = tl;
      ForcedUFA = false;
      // QA is still false at this point, so every player created on the UFA pool team is flagged
      // ForcedUFA, and GetContractType then reports UFA whatever the age.
      if (TeamID == League.UFA_TEAM_ID && !QA)
        ForcedUFA = true;
      Height = height;
      Weight = weight;
      Country = country;
      History = new List<History>();
      CanBeOnALineUp = true;
      Injuries = new List<Injury>();
      InjuryResistance = injuryResistance;
      OriginalFirstName = firstName;
      OriginalLastName = lastName;
      // Role must be set before SetFavoriteLineupPosition, which derives its best line from Role
      // through GetOptimalLineFromRole.
      SetRole();
      SetFavoriteLineupPosition();
      // CareerStats has to exist before AddStat, which seeds an empty Major league season line for
      // the current team and year.
      CareerStats = new List<Stats>();
      AddStat(LeagueId.Major, TeamID, StatType.Season, League.Year);
      OverallHistory = new List<int>();
      OriginalPotential = Potential;
      OriginalMotivation = Motivation;
      Discipline = discipline;
      NeedGeneratedFace = false;
      FavoriteNumber = favoriteNumber;
      Numbers = new List<int[]>();

      // Progression points must exceed 1100 in magnitude before ProgressionNaturelle turns them
      // into a rating point.
      ProgressionPointThreshold = 1100;
    }


    //METHODS
    protected abstract int GetOverall();

    protected abstract Potential GetGoodness(int o);

    public abstract int Need();

    public abstract NeedSurplus GetCorrespondance();

    protected abstract bool IsRookie();

    public abstract Player Copy();

    /// <summary>
    /// Retourne la valeur du joueur en fonction de son overall, du contrat actuel et du contrat retenu
    /// </summary>
    /// <param name="isContractRetained">0 si on n'en retient pas, la valeur du nouveau contrat si on en retient un</param>
    public int GetValue(Contract contract, float isContractRetained)
    {
      int baseValue = 15;
      int overall = Overall;

      // Curves give, e.g., overall 90: 47.619·8100 − 8126.2·90 + 348229 ≈ 2585, and overall 80:
      // 10.336·6400 − 1584·80 + 60713 ≈ 143; below 77 the base stays 15.
      if (overall >= 89)
        baseValue = Convert.ToInt32(47.619 * overall * overall - 8126.2 * overall + 348229);
      else if (overall < 89 && overall >= 77)
        baseValue = Convert.ToInt32(10.336 * overall * overall - 1584 * overall + 60713);

      // Overall 96 and up replaces the curve with a fixed 6200.
      if (overall >= 96)
        baseValue = 6200;

      int valueAdd = 0;

      bool isCheap = false;
      // Under 86 the contract grade from GetContractValue maps to a penalty or bonus: −1 gives
      // −1000 and marks isCheap, 0 gives −700, 1 gives −350, 3 gives +200, 4 gives +400; other
      // grades add nothing.
      if (overall < 86 && Age > 21 && contract != null)
      {
        int cval = contract.GetContractValue(this);
        if (cval == -1)
        {
          isCheap = true;
          valueAdd = -1000;
        }
        else if (cval == 0)
          valueAdd = -700;
        else if (cval == 1)
          valueAdd = -350;
        else if (cval == 3)
          valueAdd = 200;
        else if (cval == 4)
          valueAdd = 400;

        // One-year deals and players 24 or younger halve the adjustment, e.g. −700 becomes −350.
        if (contract.Lenght == 1 || Age <= 24)
          valueAdd /= 2;
      }
      else if (overall >= 86 && Age > 21 && contract != null && contract.Lenght > 1)
      {
        int cval = contract.GetContractValue(this);
        if (cval == 0)
          valueAdd = baseValue / 2;
        else if (cval == 1)
          valueAdd = baseValue / 4;
        else if (cval == 3)
          valueAdd = Convert.ToInt32(baseValue * (0.025f * contract.Lenght));
        else if (cval == 4)
          valueAdd = Convert.ToInt32(baseValue * (0.0625f * contract.Lenght));
      }

      if (contract != null)
      {
        // From age 26 on a multi-year deal the magnitude is rescaled with its sign kept: isCheap
        // and over three years uses 1.2 + 0.1·length (five years: −1000 becomes −1700); otherwise
        // 0.9 + 0.1·(length − 2), so two years gives 0.9 and four years 1.1.
        if (contract.Lenght > 1 && GetAge() >= 26)
        {
          int valueSing = valueAdd >= 0 ? 1 : -1;
          if (contract.Lenght > 3 & isCheap)
            valueAdd = valueSing * Convert.ToInt32(Math.Abs(valueAdd) * (1.2f + contract.Lenght * 0.1f));
          else
            valueAdd = valueSing * Convert.ToInt32(Math.Abs(valueAdd) * (0.9f + (contract.Lenght - 2) * 0.1f));
        }

        // Age 32 and up loses 100 for every year beyond three, e.g. a six-year deal subtracts 300.
        if (Age >= 32 && contract.Lenght > 3)
          valueAdd -= (contract.Lenght - 3) * 100;
      }
      


      // A retained amount adds 300 × ((retained − salary) / 1,000,000 × 0.1) × length, e.g.
      // 3,000,000 retained on a 1,000,000 two-year deal adds 120; this line reads contract
      // directly, so it expects a contract whenever a positive amount is passed.
      if (isContractRetained > 0)
        valueAdd = Convert.ToInt32(300 * (((isContractRetained - contract.Salary)/1000000f * 0.1f)) * contract.Lenght) + (valueAdd);

      // In a final contract year, in season, the contract adjustment is scaled by the share of cap
      // hit still to come, e.g. 500,000 left of 2,000,000 turns +400 into +100; during the
      // offseason draft it is set to 0.
      if (contract != null && HasValidContract() &&  contract.Lenght == 1)
      {
        // The validity test uses the player's own Contract, not the contract argument.
        if (!League.Today.Offseason)
        {
          float remainCap = GetRemainingCapHit();

          if(remainCap > 0)
            valueAdd = Convert.ToInt32(remainCap / (isContractRetained == 0 ? contract.Salary : isContractRetained)*valueAdd);
        } else if (League.Today.Draft)
          valueAdd = 0;
      }
      int value = baseValue + valueAdd;

      //Fonction de l'age
      int ageValue = 0;
      // From 33 the value drops by 15% per year over 33, capped at half, e.g. age 35 loses 30%;
      // ages 26 to 31 get a flat +75 and age 32 gets nothing.
      if (Age >= 33)
        ageValue = -Convert.ToInt32(Math.Min((Age - 33) * 0.15f, 0.5) * value);
      else if (Age >= 26 && Age <= 31)
        ageValue = 75; //Un petit bonus pour les veterans avec belle carriere
      value += ageValue;
      
      int expValue = 0;
      // Expectation value applies when Potential and Goodness differ, or when they match at 22 or
      // younger, and only up to age 25.
      if (Conv.ToInt(Potential) != Conv.ToInt(Goodness) || (Conv.ToInt(Potential) == Conv.ToInt(Goodness) && Age <= 22))
      {
        if (Age <= 25)
        {
          int[][] tableauDeValeur = { new int[]{ 6500, 5000, 4000, 1200, 800 },
                                new int[]{ 3300, 3000, 2500, 800, 300 },
                                new int[]{ 1600, 1200, 800, 300, 200 },
                                new int[]{ 600, 450, 350, 200, 150 },
                                new int[]{ 250, 250, 150, 100, 75 },
                                new int[]{ 100, 75, 50, 25, 15 } };

          // Age factor falls 10% per year from 18, e.g. 0.8 at 20 and 0.3 at 25.
          float facteurDAge = 1f - (Age - 18) * 0.1f;

          // Row index is 7 minus the integer Conv.ToInt gives for Potential; a one-level gap at 23
          // or older moves one row down to smaller values, and a row outside 0 to 5 leaves
          // expValue at 0, e.g. row 0, column 0 at age 20 gives 6500 × 0.8 = 5200.
          int potId = -1 * (Conv.ToInt(Potential) - 7);
          if (Math.Abs(Conv.ToInt(Potential) - Conv.ToInt(Goodness)) == 1 && Age >= 23)
            potId++;
          // The motivation integer picks the column, so it must fall within the five columns of
          // each row.
          int motId = Conv.ToInt(Motivation);
          if (potId >= 0 && potId < tableauDeValeur.Length)
            expValue = Convert.ToInt32(tableauDeValeur[potId][motId] * facteurDAge);
          // Young elite prospects already rated 80 get a flat 300 more.
          if (Potential == Potential.Elite && Age <= 20 && Overall >= 80)
            expValue += 300;
        }
      }
      value += expValue;
      // Small results are pushed away from zero: 0 to 9 becomes 10 and −10 to −1 becomes −10, so
      // the value is never between −9 and 9.
      if(value >= 0 && value < 10)
        value = 10;

      if (value < 0 && value >= -10)
        value = -10;

      // For players on other teams, a positive value rises 10% when their own team's
      // TradeBlock.IsNeed reports them as needed, e.g. 1000 becomes 1100.
      Team team = GetTeam();
      if (League.UserTeam != null && team != null)
      {
        if(TeamID != League.UserTeam.ID && value > 0)
        {
          if(team.TradeBlock.IsNeed(this, true))
            value = Convert.ToInt32(Math.Abs((value) * 0.1f)) + value;
        }
      }

      // User-team players 27 or older in the last contract year lose 35% of a positive value
      // during June, e.g. 1000 becomes 650.
      if (League.UserTeam != null && TeamID == League.UserTeam.ID && Age >= 27 && HasValidContract() && Contract.Lenght == 1 && League.Today.Date.Month == 6)
      {
        if(value > 0)
          value = Convert.ToInt32(value - value * 0.35f);
      }

      return value;
    }

    public int GetValue()
    {
      return GetValue(Contract, 0f);
    }

    /// <summary>
    /// Subtracts a year when the birthday has not yet come in the game year, e.g. born October 1
    /// and checked June 15 twenty-five years later gives 24.
    /// </summary>
    public int GetAge()
    {
      int age = League.Today.Date.Year - Birthday.Year;
      if (Birthday > League.Today.Date.AddYears(-age))
        age--;

      return age;
    }

    /// <summary>
    /// ForcedUFA wins outright; otherwise age or being 21+ without a contract decides UFA versus
    /// RFA, under-21 players stay Unsigned unless they already had a contract, and a temporary
    /// contract turns any non-UFA result into RFA.
    /// </summary>
    public ContractType GetContractType()
    {
      ContractType type = ContractType.Unsigned;
      if (ForcedUFA)
        type = ContractType.UFA;
      else
      {
        if(Age >= League.AgeOfUfa || (Age >= 21 && Contract == null))
          type = ContractType.UFA;
        else if(Age < League.AgeOfUfa)
          type = ContractType.RFA;

        if(Age < 21 && Contract != null)
        {
          if(!HadContract)
            type = ContractType.Unsigned;
        } else if (Age < 21 && Contract == null)
          type = ContractType.Unsigned;

        if(Contract != null && Contract.Temporary && type != ContractType.UFA)
          type = ContractType.RFA;
      }
      return type;
    }

    /// <summary>
    /// Keeps at most one entry for this player by removing earlier ones before adding the pair of
    /// player id and current day id.
    /// </summary>
    public void UpdateStatusInfo()
    {
      League.PreviousStatusInfo.RemoveAll(x => x[0] == ID.ToString());
      League.PreviousStatusInfo.Add(new string[] { ID.ToString(), League.Today.ID.ToString() });
    }

    /// <summary>
    /// Checks run in order and each failure overwrites ans, so the message from the last failing
    /// check is returned; an empty string means no blocking rule applied, though the player may
    /// still refuse, which is reported through League.ContractAnswer.
    /// </summary>
    public String ContractOffer(Contract c, Team t)
    {
      bool isAccepted = true;
      bool alreadyOffer = false;
      String ans = "";
      String[] detail = null;

      if (c.IsExtension)
      {
        if(t.GetNextYearNumberContract() >= League.MaxContract)
        {
          isAccepted = false;
          ans = "You would have more than 50 contracts next year";
        }
      }
      else
      {
        int num = t.NumberContract;
        int max = League.MaxContract;
        // A team re-signing its own qualified RFA gets one slot above the maximum, so with a limit
        // of 50 it can still offer at exactly 50 contracts.
        int rfaBonus = 1;
        if (TeamID != t.ID || !RFA || !IsQA())
          rfaBonus = 0;

        if(num >= max + rfaBonus)
        {
          isAccepted = false;
          ans = "You would have more than 50 contracts";
        }
      }
      

      if (this.Position == Position.G && !Verification.MaxGoalie(t, 1))
      {
        isAccepted = false;
        ans = "You would have more than 8 goaltenders under contract";
      }

      // Extensions are checked against next year's cap space; other offers against current
      // spending plus the new salary.
      if (c.IsExtension)
      {
        if (c.Salary > t.GetNextYearCapSpace())
        {
          isAccepted = false;
          ans = "You would be over the salary cap";
        }
      }
      else if (t.CapSpend + c.Salary > League.SalaryCap)
      {
        isAccepted = false;
        ans = "You would be over the salary cap";
      }

      // Mutates the caller's contract so terms longer than eight years become eight.
      if (c.Lenght > 8)
        c.Lenght = 8;

      // A second pending offer from the same team is not queued; the message can still be replaced
      // below by the offer sheet message.
      alreadyOffer = Offers.Where(x => x.TeamID == t.ID).ToList().Count >= 1;
      if (alreadyOffer)
        ans = "You already sent me an offer, please wait for my response";

      if(HasOfferSheet)
      {
        ans = "This player already has an offer sheet";
        isAccepted = false;
      }

      if (isAccepted && !alreadyOffer)
      {
        // The ForceSign setting lets user offers skip the player's preferences.
        bool cheat = c.TeamID == League.UserTeam.ID && League.GameConfig.ForceSign;
        if (!cheat)
        {
          // Players not wanting a two-way deal refuse one, and any salary at or below 90% of the
          // ask for that term is refused, e.g. an ask of 2,000,000 rejects 1,800,000.
          if (!WantTwoWay && !c.OneWay)
          {
            isAccepted = false;
            if (c.TeamID == League.USER_TEAM)
              detail = new String[] { ShortFirstName + LastName, c.Lenght.ToString() + "x" + Conv.ToString(c.Salary), "Rejected", "false", ID.ToString() };
          }
          else if (c.Salary <= 0.9f * GetMoneyFromYear(c.Lenght))
          {
            isAccepted = false;
            if (c.TeamID == League.USER_TEAM)
              detail = new String[] { ShortFirstName + LastName, c.Lenght.ToString() + "x" + Conv.ToString(c.Salary), "Rejected", "false", ID.ToString() };
          }
          else
            isAccepted = true;
        }
        

        if (isAccepted)
        {
          // An offer for another team's qualified RFA becomes an offer sheet: the compensation
          // picks are locked from trading, HasOfferSheet blocks further offers, and a non-user
          // rights team may match.
          if (TeamID != t.ID && RFA && IsQA()) //Offer-Sheet Management
          {
            Team t2 = League.TeamList.FirstOrDefault(x => x.ID == TeamID);
            if (t2 != null)
            {
              // Compensation is computed from the offered salary and term and the offering team,
              // found with First, so that team must be in League.TeamList.
              List<Pick> comp = League.RFACompensation(c.Salary, c.Lenght, League.TeamList.First(x => x.ID == c.TeamID));
              if(comp != null)
              {
                foreach (Pick p in comp)
                  p.Tradeable = false;
              }
              HasOfferSheet = true;

              // When the rights team matches, the contract is re-pointed to that team before being
              // queued.
              if (t2.ID != League.USER_TEAM && League.MatchOfferSheet(c, this, t2, t))
              {
                if (c.TeamID == League.USER_TEAM)
                  detail = new String[] { ShortFirstName + LastName, c.Lenght.ToString() + "x" + Conv.ToString(c.Salary), "Matched", "false", ID.ToString() };
                c.SetTeamId(TeamID);
              }
            }
          }

          // Accepted offers only wait in Offers; signing happens through FreeAgencyChoose.
          Offers.Add(c);
        }
      }
      // User-facing answers are recorded only when no blocking message was produced.
      if (detail != null && ans == "")
        League.ContractAnswer.Add(detail);

      return ans;
    }

    /// <summary>
    /// Eight years by default; outside qualification, young RFAs under 20, unsigned players under
    /// 21 and first-time UFAs 21 or younger are limited to three.
    /// </summary>
    public int GetMaxLenght()
    {
      int maxLenght = 8;

      if (!QA)//hors qualification, les rfa n'ont pas ce droit
      {
        if (ContractType == ContractType.RFA && Age < 20)
          maxLenght = 3;
        else if (ContractType == ContractType.Unsigned && Age < 21)
          maxLenght = 3;
        else if (ContractType == ContractType.UFA && Age <= 21 && !HadContract)
          maxLenght = 3;
      }
      
      return maxLenght;
    }

    /// <summary>
    /// Returns the chosen contract or null and clears Offers whenever a choice is made; zero offers
    /// take the multi-offer branch and return null.
    /// </summary>
    public Contract FreeAgencyChoose()
    {
      String[] detail = null;
      Contract chosen = null;

      Team idTeam = GetTeam();
      // Nothing is decided while this player's team lists an offer sheet for him.
      if(idTeam == null || idTeam.OfferSheetList.Count(x=>x.Item1 == ID) == 0)
      {
        // With several offers, each scores salary plus salary × length / 7, e.g. 1,400,000 × 3
        // scores 2,000,000, beating 1,500,000 × 1 at about 1,714,286.
        if (Offers.Count != 1)
        {
          foreach (Contract c in Offers)
          {
            c.RFAContract = IsRFA;
            // RFAContract is copied onto each offer before scoring.
            c.PointFA = c.Salary + (c.Salary * c.Lenght) / 7f;
            if (c.TeamID == League.USER_TEAM)
              detail = new String[] { ShortFirstName + LastName, c.Lenght.ToString() + "x" + Conv.ToString(c.Salary), "Rejected", "true", ID.ToString() };

          }
          // Highest score first, so the loop below takes the best offer that fits under the
          // offering team's cap.
          Offers = Offers.OrderByDescending(x => x.PointFA).ToList();
          bool tempChc = false;
          List<Contract> filterContract = new List<Contract>();
          for (int i = 0; i < Offers.Count && !tempChc; i++)
          {
            if (Offers[i].Salary + League.TeamList.First(x => x.ID == Offers[i].TeamID).CapSpend <= League.SalaryCap)
            {
              chosen = Offers[i];
              // All offers tied with that score and also fitting under the cap are collected, and
              // one is then drawn at random.
              List<Contract> filterContractTempRes = Offers.Where(x => x.PointFA == chosen.PointFA && x.Salary + League.TeamList.First(tm => tm.ID == x.TeamID).CapSpend <= League.SalaryCap).ToList();
              foreach (Contract tempCont in filterContractTempRes)
                filterContract.Add(tempCont);
              tempChc = true;
              chosen.PointFA = 0f;
            }
          }
          if (filterContract.Count > 0)
          {
            // Detail was built for the last user offer seen in the loop; it flips to Accepted only
            // if the random draw lands on the user team.
            chosen = filterContract[League.Generator.Next(0, filterContract.Count)];
            if (chosen.TeamID == League.USER_TEAM)
              detail[2] = "Accepted";
          }
          filterContract.Clear();
          if (chosen != null)
            Offers.Clear();
        }
        else
        {

          // With a single offer the player signs only if it fits: extensions against next year's
          // cap space, others against current spending; either way the list is cleared, and a
          // failed fit returns null.
          if (Offers.FirstOrDefault().IsExtension && Offers[0].Salary <= League.TeamList.Where(x => x.ID == Offers[0].TeamID).First().GetNextYearCapSpace()
              || !Offers.FirstOrDefault().IsExtension && Offers[0].Salary + League.TeamList.Where(x => x.ID == Offers[0].TeamID).First().CapSpend <= League.SalaryCap)
          {
            chosen = Offers.FirstOrDefault();
            chosen.PointFA = 0f;
            Offers.Clear();

            if (chosen.TeamID == League.USER_TEAM)
              detail = new String[] { ShortFirstName + LastName, chosen.Lenght.ToString() + "x" + Conv.ToString(chosen.Salary), "Accepted", "true", ID.ToString() };
          }
          else
          {
            chosen = Offers.FirstOrDefault();
            chosen.PointFA = 0f;
            Offers.Clear();
            if (chosen.TeamID == League.USER_TEAM)
              detail = new String[] { ShortFirstName + LastName, chosen.Lenght.ToString() + "x" + Conv.ToString(chosen.Salary), "Rejected", "false", ID.ToString() };
            chosen = null;
          }
        }
      }

      if (detail != null)
        League.ContractAnswer.Add(detail);
      return chosen;
    }

    /// <summary>
    /// A cached ask with zero length or zero salary counts as broken; both request flags are
    /// cleared so the request methods recalculate.
    /// </summary>
    private bool HasAskContractError()
    {
      bool isError = AskingContract != null && (AskingContract.Lenght == 0 || AskingContract.Salary == 0);
      if(isError)
      {
        DemandeContratFaiteL = false;
        DemandeContratFaiteS = false;
      }
      return isError;
    }

    /// <summary>
    /// Rebuilds the ask only when missing or broken, so callers share one cached ask until
    /// Progression clears it.
    /// </summary>
    public void GetAskContract()
    {
      if (AskingContract == null || HasAskContractError())
        AskingContract = SetAskContract();
    }

    /// <summary>
    /// Builds the baseline ask: salary from an overall category, scaled by GameConfig, reduced by
    /// age, and a term range from age band and category or potential.
    /// </summary>
    private Contract SetAskContract()
    {
      int salaire;
      int[] marge;
      int lenght;

      // A first contract for a player capped at three years asks 700,000 to 925,000, cut down to a
      // multiple of 5000 by integer division, e.g. 812,345 gives 810,000, for three years.
      if (!HadContract && GetMaxLenght() == 3)
      {
        salaire = League.Generator.Next(700000, 925000 + 1);
        salaire = Convert.ToInt32(salaire / 5000) * 5000;

        marge = new int[] { 3, 3 };
        lenght = League.Generator.Next(marge[0], marge[1] + 1);

        salaire = Math.Max(League.MinSalary, Math.Min(League.MaxSalary, salaire));
        return new Contract(100, salaire, lenght);
      }

      // Salaries here are in thousands; at the end values of 1000 or more are scaled by SalaryCap
      // / BASE_CAP and cut to a 0 or 5 last digit, e.g. 5432 at ratio 1 gives 5,430,000.
      int[] minSalaire = {650, 700, 1600, 3000, 5000, 7000, 9000, 10000 };
      int[] maxSalaire = {950, 1000, 2500, 4500, 6750, 8500, 10000, 12000 };

      Potential[] potList = { Potential.Depth, Potential.Bottom9, Potential.Top9, Potential.Top9, Potential.Top6, Potential.Elite, Potential.Elite, Potential.Franchise };

      int[] rangeMin = { 0, 78, 81, 83, 85, 88, 90, 93 };
      int[] rangeMax = { 77, 81, 82, 84, 87, 89, 92, 99 };

      //le catalogue a ete refait selon une echelle de 1 a 8
      int overall = Overall;
      int age = Age;

      // The first matching range wins, so overall 81, inside both 78–81 and 81–82, falls in
      // category 1; the overall must be within 0–99 or no category is found.
      int cat = -1;
      for (int i = 0; i < rangeMax.Length && cat == -1; i++)
      {
        if (overall >= rangeMin[i] && overall <= rangeMax[i])
          cat = i;
      }

      // SalaryDemand raises both bounds by 5% per step, e.g. 2 gives 1.10; without GameConfig the
      // factor is 1.
      float priceFactor = 1 + (League.GameConfig != null ? League.GameConfig.SalaryDemand * 0.05f : 0); ;
      int minSalaire2 = Convert.ToInt32(minSalaire[cat] * priceFactor);
      int maxSalaire2 = Convert.ToInt32(maxSalaire[cat] * priceFactor);

      salaire = League.Generator.Next(minSalaire2, maxSalaire2 + 1);
      // From 33 the salary drops 8% per year over 32, capped at 40%, e.g. age 35 cuts 24%.
      if (age >= 33)
      {
        float reduc = Math.Min(40, (age - 32) * 8) / 100f;
        salaire = Convert.ToInt32(salaire * (1f - reduc));
      }

      // From 26 the term range shrinks with age and grows with category, e.g. a category 5+ player
      // aged 27 asks seven or eight years.
      if (age >= 26)
      {
        if (age <= 29)
        {
          if (cat >= 5)
            marge = new int[] { 7, 8 };
          else if (cat == 4)
            marge = new int[] { 5, 6 };
          else if (cat == 3)
            marge = new int[] { 3, 4 };
          else
            marge = new int[] { 1, 3 };
        }
        else if (age <= 33)
        {
          if (cat >= 5)
            marge = new int[] { 5, 6 };
          else if (cat == 4)
            marge = new int[] { 3, 4 };
          else if (cat == 3)
            marge = new int[] { 2, 3 };
          else
            marge = new int[] { 1, 2 };
        }
        else if (age <= 36)
        {
          if (cat >= 5)
            marge = new int[] { 3, 4 };
          else if (cat == 4)
            marge = new int[] { 2, 3 };
          else if (cat == 3)
            marge = new int[] { 1, 3 };
          else
            marge = new int[] { 1, 2 };
        }
        else
        {
          if (cat >= 5)
            marge = new int[] { 1, 3 };
          else if (cat == 4)
            marge = new int[] { 1, 3 };
          else if (cat == 3)
            marge = new int[] { 1, 2 };
          else
            marge = new int[] { 1, 2 };
        }
      }
      else
      {
        // IndexOf returns the first match, so Top9 maps to 2 and Elite to 5; a potential not in
        // the list counts as 0.
        int index = Array.IndexOf(potList, Potential);
        if (index < 0)
          index = 0;

        // Players rated below their potential ask short deals, one year up to the gap plus one
        // with a maximum of three, e.g. category 2 with Elite potential asks one to three years.
        if (cat < index && cat < 6)
          marge = new int[] { 1, Math.Min(3, index - cat + 1) };
        else
        {
          if (cat >= 5)
            marge = new int[] { 7, 8 };
          else if (cat == 4)
            marge = new int[] { 5, 6 };
          else if (cat == 3)
            marge = new int[] { 3, 4 };
          else
            marge = new int[] { 1, 3 };
        }

        // A first contract for a player capped at three years always asks exactly three.
        if (!HadContract && GetMaxLenght() == 3)
        {
          marge = new int[] { 3, 3 };
        }
      }

      //Obtenir la duree
      lenght = League.Generator.Next(marge[0], marge[1] + 1);
      //Arrondir les salaires
      if (salaire >= 1000)
        salaire = ScaleSalary(salaire) * 1000;
      else
        salaire = SetBaseFive(salaire) * 1000;
      //Classifier le salaire en fonction du min et du max
      salaire = Math.Max(League.MinSalary, Math.Min(League.MaxSalary, salaire));

      return new Contract(100, salaire, lenght);
    }

    /// <summary>
    /// Cuts the last digit down to 0 or 5: digits 0–4 become 0 and 5–9 become 5, e.g. 1237 gives
    /// 1235 and 1232 gives 1230.
    /// </summary>
    private int SetBaseFive(int number)
    {
      int val = Convert.ToInt16(number.ToString()[number.ToString().Length - 1].ToString());
      if (val < 5)
        val = 0;
      else if (val > 5 && val <= 9)
        val = 5;
      return 10 * (number / 10) + val;
    }

    /// <summary>
    /// Scales a salary in thousands by SalaryCap / BASE_CAP before rounding, e.g. ratio 1.1 turns
    /// 5000 into 5500.
    /// </summary>
    private int ScaleSalary(int salary)
    {
      return SetBaseFive(Convert.ToInt32(salary * ((float)League.SalaryCap / (float)League.BASE_CAP)));
    }

    /// <summary>
    /// Starts from the cheapest ask over up to eight years and discounts by calendar month: 5%
    /// before August, 10% in August, 30% after; never below MinSalary.
    /// </summary>
    public int GetReducedOneYearDeal()
    {
      if (League.Today.Date.Month == 8)
        return Math.Max(League.MinSalary, Convert.ToInt32(GetMinAsk(8).Salary * 0.9f));

      if (League.Today.Date.Month > 8)
        return Math.Max(League.MinSalary, Convert.ToInt32(GetMinAsk(8).Salary * 0.7f));

      return Math.Max(League.MinSalary, Convert.ToInt32(GetMinAsk(8).Salary * 0.95f));
    }

    /// <summary>
    /// GetAskContract runs first so GetMoneyFromYear has a cached ask to price from.
    /// </summary>
    public Contract GetMinAsk(int maxYear)
    {
      GetAskContract();
      int minSalaire = League.MaxSalary;
      int terme = 1;
      int dureeMax = maxYear;

      bool calculerDeux = true;
      int sal = 0;

      // Strict less-than keeps the shortest term among equal lowest salaries.
      for (int i = 1; i < dureeMax + 1; i++)
      {
        sal = GetMoneyFromYear(i);
        calculerDeux &= sal <= 2000000;
        if (sal < minSalaire)
        {
          minSalaire = sal;
          terme = i;
        }
      }

      // When every term costs 2,000,000 or less, the two-year price is used instead of the
      // cheapest term.
      if (calculerDeux)
      {
        terme = 2;
        minSalaire = GetMoneyFromYear(terme);
      }

      // Overall 75 or less caps the ask at MaxSalary2Way; the second branch only runs when the
      // first did not, i.e. at 70 or less with a salary below MaxSalary2Way.
      if (Overall <= 75 && minSalaire >= League.MaxSalary2Way)
        minSalaire = League.MaxSalary2Way;
      else if (Overall <= 70 && minSalaire >= League.MinSalary)
        minSalaire = League.MinSalary;

      return new Contract(TeamID, minSalaire, terme, true, League.Today.Date.Year);
    }

    /// <summary>
    /// Strict greater-than keeps the shortest term among equal highest salaries.
    /// </summary>
    public Contract GetMaxAsk(int maxYear)
    {
      GetAskContract();
      int maxSalaire = 0;
      int terme = 1;
      int dureeMax = maxYear;

      int sal = 0;

      for (int i = 1; i < dureeMax + 1; i++)
      {
        sal = GetMoneyFromYear(i);
        if (sal > maxSalaire)
        {
          maxSalaire = sal;
          terme = i;
        }
      }

      return new Contract(TeamID, maxSalaire, terme, true, League.Today.Date.Year);
    }

    /// <summary>
    /// Prices the cached ask for a term of y years, returning whole dollars cut to a 0 or 5 in the
    /// thousands digit.
    /// </summary>
    public int GetMoneyFromYear(int y)
    {
      if (AskingContract == null)
        AskingContract = SetAskContract();

      // From 26, each year away from the asked term moves the price 4% (8% from 36), capped at
      // 40%: longer is cheaper, shorter dearer, e.g. a 5,000,000 four-year ask at age 28 gives
      // 4,600,000 for six years and 5,400,000 for two.
      int drop = 4;
      if (Age >= 36)
        drop = 8;
      int salaire = AskingContract.Salary;
      int term = AskingContract.Lenght;

      int difference = y - term;
      // A term equal to the ask skips this branch; the paths below then leave the salary
      // unchanged.
      if (Age >= 26 && difference != 0)
      {
        float reduc = Math.Min(40, Math.Abs(difference) * drop) / 100f;
        if (difference > 0)
          salaire = Convert.ToInt32(salaire * (1f - reduc));
        else
          salaire = Convert.ToInt32(salaire * (1f + reduc));
      }
      else
      {
        // Six-category table, separate from the eight categories used by SetAskContract.
        Potential[] potList = { Potential.Depth, Potential.Bottom9, Potential.Top9, Potential.Top6, Potential.Elite, Potential.Franchise };

        int[] rangeMin = { 0, 78, 81, 85, 88, 92 };
        int[] rangeMax = { 77, 81, 84, 87, 91, 99 };

        int[] minSalaire = { 650, 700, 1500, 5000, 7500, 10000 };
        int[] maxSalaire = { 950, 1000, 3500, 6750, 10000, 12000 };

        // Unlike SetAskContract, this reads GameConfig without a null check.
        float priceFactor = 1 + League.GameConfig.SalaryDemand * 0.05f;

        for (int i = 0; i < minSalaire.Length; i++)
        {
          minSalaire[i] = Convert.ToInt32(minSalaire[i] * priceFactor);
          maxSalaire[i] = Convert.ToInt32(maxSalaire[i] * priceFactor);
        }

        //le catalogue a ete refait selon une echelle de 1 a 6
        int overall = Overall;

        int cat = -1;
        for (int i = 0; i < rangeMax.Length && cat == -1; i++)
        {
          if (overall >= rangeMin[i] && overall <= rangeMax[i])
            cat = i;
        }

        int index = Array.IndexOf(potList, Potential);
        if (index < 0)
          index = 0;

        // A player whose category is below his potential prices longer terms from the potential
        // band, adjusted by motivation between 0.85 and 1.1.
        if (cat < index)
        {
          float motivMul = 1f;
          if (Motivation == Motivation.Low)
            motivMul = 0.9f;
          else if (Motivation == Motivation.Poor)
            motivMul = 0.85f;
          else if (Motivation == Motivation.High)
            motivMul = 1.05f;
          else if (Motivation == Motivation.Elite)
            motivMul = 1.1f;

          int difIndex = index - cat;

          // val places the asked salary, in thousands, within its own band and maps it into the
          // potential band, e.g. 850 in a 700–1000 band gives 0.5, and a 5000–6750 band gives
          // 5875.
          float val = (float)(salaire / 1000 - minSalaire[cat]) / (maxSalaire[cat] - minSalaire[cat]);
          int diff = maxSalaire[index] - minSalaire[index];
          // With a one-level gap, terms of four or more use the potential band reduced 4% per year
          // away from seven (four years: 12%); shorter terms adjust the ask by 4% per year from
          // three.
          if (difIndex == 1)
          {
            if (y != term)
            {
              if (y >= 4)
              {
                int dif = 7 - y;
                float red = Math.Min(40, Math.Abs(dif) * drop) / 100f;
                if (dif > 0)
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index]) * (1f-red))) * 1000;
                else
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index]) * (1f-red))) * 1000;
              }
              else
              {
                int dif = 3 - y;
                float red = Math.Min(40, Math.Abs(dif) * drop) / 100f;
                if (dif > 0)
                  salaire = Convert.ToInt32(motivMul * salaire * (1f - red));
                else
                  salaire = Convert.ToInt32(motivMul * salaire * (1f+red));
              }
            }
          }
          else
          {
            // With a bigger gap, five years or more use the potential band, three or four use the
            // floor of the band one level lower, and one or two years stay at the ask.
            if (y != term)
            {
              if (y >= 5)
              {
                int dif = 7 - y;
                float red = Math.Min(40, Math.Abs(dif) * drop) / 100f;
                if (dif > 0)
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index]) * (1f - red))) * 1000;
                else
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index]) * (1f - red))) * 1000;
              }
              else if (y >= 3)
              {
                int dif = 7 - y;
                float red = Math.Min(40, Math.Abs(dif) * drop) / 100f;
                if (dif > 0)
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index-1]) * (1f - red))) * 1000;
                else
                  salaire = (Convert.ToInt32(motivMul * (val * diff + minSalaire[index-1]) * (1f - red))) * 1000;
              }
            }
          }
        }
        else
        {
          // Without projected growth, each year away from the asked term moves the price 7%,
          // capped at 40%.
          drop = 7;
          float reduc = Math.Min(40, Math.Abs(difference) * drop) / 100f;
          if (difference > 0)
            salaire = Convert.ToInt32(salaire * (1f - reduc));
          else
            salaire = Convert.ToInt32(salaire * (1f + reduc));
        }
      }
      
      // Clamping happens before the 5-rounding, so the rounded result can sit slightly under
      // MaxSalary.
      salaire = Math.Max(League.MinSalary, salaire);
      salaire = Math.Min(League.MaxSalary, salaire);


      // A reduced ask applies only to one-year terms and returns the stored reduced value rounded,
      // e.g. 2,347,800 gives 2,345,000.
      if (AskingContract.IsAskReduce && y == 1)
        return SetBaseFive(AskingContract.ReduceSalaryValue / 1000) * 1000;

      return SetBaseFive(salaire / 1000) * 1000;
    }

    /// <summary>
    /// Produces a salary request and sets TauxSalaire; a later call while DemandeContratFaiteS is
    /// still set skips both branches and returns League.MinSalary after the goalie and bound
    /// adjustments.
    /// </summary>
    public int GetSalaryRequest()
    {
      int val = League.MinSalary;

      WantTwoWay = false;
      // First-contract players 25 or younger ask 700,000 to 925,000 in 5000 steps with a flat rate
      // table.
      if (!HadContract && !DemandeContratFaiteS && Age <= 25 )
      {
        val = League.Generator.Next(700000, 925001);
        val = Convert.ToInt32(val / 5000) * 5000; //arrondir au 5000
        TauxSalaire = new int[] { 100, 100, 100 };
        DemandeContratFaiteS = true;
      }
      else if (!DemandeContratFaiteS)
      {
        float min = 0;
        float max = 0;

        // diff is the gap between the Potential integer minus two (floored at 0) and the overall
        // tier from GetEchelleJoueur; a Null motivation forces it to 0.
        int prospInd = Conv.ToInt(Potential) - 2;
        if (prospInd < 0)
          prospInd = 0;
        int notVal = GetEchelleJoueur();
        int diff = prospInd - notVal;

        float motFactor = 1f;

        // Tier ranges below are stored as fractions of BASE_CAP and later multiplied by SalaryCap,
        // so they follow the current cap, e.g. 3,000,000 becomes 3,300,000 under a cap 10% above
        // BASE_CAP.
        if (Motivation == Motivation.Null)
          diff = 0;

        // Tier 0 is overall under 80; older, over-rated or unmotivated players here ask a two-way
        // range and set WantTwoWay.
        if (notVal == 0) //on obtient le min et le max du range
        {
          if (Age > 22 || diff < 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            // This branch divides by SalaryCap rather than BASE_CAP, so after multiplication the
            // range stays 700,000 to 925,000 whatever the cap.
            min = 700000f / League.SalaryCap;
            max = 925000f / League.SalaryCap;

            WantTwoWay = true;
          }
          else
          {
            // Every listed gap gives the same range; a gap outside 0 to 5 leaves both bounds 0,
            // the draw returns 0 and the final floor raises it to MinSalary.
            switch (diff)
            {
              case 0:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              case 1:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              case 2:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              case 3:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              case 4:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              case 5:
                min = 800000f / League.BASE_CAP;
                max = 1100000f / League.BASE_CAP;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 1)
        {
          // Tier 1 is overall 80–81; gaps outside the listed cases likewise leave the bounds at 0.
          if (Age >= 24 || diff < 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            min = 800000f / League.BASE_CAP;
            max = 1300000f / League.BASE_CAP;

          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 1000000f / League.BASE_CAP;
                max = 1500000f / League.BASE_CAP;
                break;
              case 1:
                min = 1000000f / League.BASE_CAP;
                max = 1800000f / League.BASE_CAP;
                break;
              case 2:
                min = 2000000f / League.BASE_CAP;
                max = 2900000f / League.BASE_CAP;
                break;
              case 3:
                min = 2200000f / League.BASE_CAP;
                max = 3000000f / League.BASE_CAP;
                break;
              case 4:
                min = 3000000f / League.BASE_CAP;
                max = 4000000f / League.BASE_CAP;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 2)
        {
          // Tier 2 is overall 82–84; this fallback also catches a gap of zero, and overall 84 asks
          // the higher range.
          if (Age >= 23 || diff <= 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            if (Overall < 84)
            {
              min = 1800000f / League.BASE_CAP;
              max = 3500000f / League.BASE_CAP;
            }
            else
            {
              min = 4000000f / League.BASE_CAP;
              max = 5500000f / League.BASE_CAP;
            }
          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 3000000f / League.BASE_CAP;
                max = 4000000f / League.BASE_CAP;
                break;
              case 1:
                min = 3500000f / League.BASE_CAP;
                max = 5000000f / League.BASE_CAP;
                break;
              case 2:
                min = 6000000f / League.BASE_CAP;
                max = 7000000f / League.BASE_CAP;
                break;
              case 3:
                min = 7000000f / League.BASE_CAP;
                max = 10000000f / League.BASE_CAP;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 3)
        {
          // Tier 3 is overall 85–87, so one of the three exact overall cases always applies in the
          // fallback.
          if (Age >= 24 || diff < 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            if (Overall == 85)
            {
              min = 4000000f / League.BASE_CAP;
              max = 5500000f / League.BASE_CAP;
            }
            else if (Overall == 86)
            {
              min = 5000000f / League.BASE_CAP;
              max = 6300000f / League.BASE_CAP;
            }
            else if (Overall == 87)
            {
              min = 6500000f / League.BASE_CAP;
              max = 7500000f / League.BASE_CAP;
            }

          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 5000000f / League.BASE_CAP;
                max = 6000000f / League.BASE_CAP;
                break;
              case 1:
                min = 7500000f / League.BASE_CAP;
                max = 9500000f / League.BASE_CAP;
                break;
              case 2:
                min = 8000000f / League.BASE_CAP;
                max = 10500000f / League.BASE_CAP;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 4)
        {
          // Tier 4 is overall 88–92; from 93 the wider range replaces the earlier one, though tier
          // 4 itself stops at 92.
          if (Age >= 24 || diff < 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            if (Overall <= 90)
            {
              min = 6750000f / League.BASE_CAP;
              max = 8000000f / League.BASE_CAP;
            }
            else
            {
              min = 8000000f / League.BASE_CAP;
              max = 9500000f / League.BASE_CAP;
            }

            if (Overall >= 93)
            {
              min = 9500000f / League.BASE_CAP;
              max = 12000000f / League.BASE_CAP;
            }

          }
          else
          {
            if (Age <= 22)
            {
              switch (diff)
              {
                case 0:
                  min = 8000000f / League.BASE_CAP;
                  max = 10000000f / League.BASE_CAP;
                  break;
                case 1:
                  min = 8000000f / League.BASE_CAP;
                  max = 10500000f / League.BASE_CAP;
                  break;
                default:
                  break;
              }
            }
            else
            {
              switch (diff)
              {
                case 0:
                  min = 8000000f / League.BASE_CAP;
                  max = 9000000f / League.BASE_CAP;
                  break;
                case 1:
                  min = 9000000f / League.BASE_CAP;
                  max = 10500000f / League.BASE_CAP;
                  break;
                default:
                  break;
              }
            }
          }
        }
        else if (notVal == 5)
        {
          // Tier 5 is 93 and up; a young player with a positive gap matches neither branch and
          // ends at MinSalary.
          if (Age >= 24 || diff < 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            min = 9500000f / League.BASE_CAP;
            max = 11500000f / League.BASE_CAP;
          }
          else if (diff == 0)
          {
            min = 10000000f / League.BASE_CAP;
            max = 12000000f / League.BASE_CAP;
          }
        }

        // Both bounds are inclusive after scaling by SalaryCap.
        val = League.Generator.Next((int)(min * League.SalaryCap), (int)(max * League.SalaryCap) + 1);

        // Under 24 motivation scales the ask from 0.6 to 1.15; ages over 33, 36 and 38 then cut
        // 0.025, 0.025 and 0.05 more, e.g. 3,000,000 at age 37 with factor 0.95 gives 2,850,000.
        if (Age < 24)
        {
          if (Motivation == Motivation.Elite)
            motFactor = 1.15f;
          else if (Motivation == Motivation.High)
            motFactor = 1.08f;
          else if (Motivation == Motivation.Medium)
            motFactor = 1f;
          else if (Motivation == Motivation.Low)
            motFactor = 0.8f;
          else if (Motivation == Motivation.Poor)
            motFactor = 0.6f;
        }
        if (Age > 33)
          motFactor -= 0.025f;
        if (Age > 36)
          motFactor -= 0.025f;
        if (Age > 38)
          motFactor -= 0.05f;

        val = Convert.ToInt32(val * motFactor);

        //Determiner les taux de chances
        int[] taux = null;
        // Young players with a non-negative gap get a table by gap; the age checks below then
        // override it, and the final default covers any case left unset.
        if (Age < 24 && diff >= 0)
        {
          if (notVal == 0)
          {
            if (diff == 0)
              taux = new int[] { 135, 130, 125, 120, 122, 125, 130, 135 };
            else if (diff == 1)
              taux = new int[] { 100, 102, 105, 107, 108, 110, 115, 120 };
            else if (diff == 2)
              taux = new int[] { 100, 128, 160, 170, 175, 180, 185, 190 };
            else if (diff == 3)
              taux = new int[] { 100, 125, 300, 350, 400, 450, 475, 500 };
            else if (diff == 4)
              taux = new int[] { 100, 125, 300, 375, 450, 600, 700, 800 };
            else if (diff == 5)
              taux = new int[] { 100, 150, 300, 600, 700, 750, 850, 1000 };

          }
          else
          {
            if (diff == 0)
              taux = new int[] { 135, 130, 125, 120, 122, 125, 130, 135 };
            else if (diff == 1)
              taux = new int[] { 100, 102, 105, 107, 108, 110, 115, 120 };
            else
              taux = new int[] { 100, 128, 160, 170, 175, 180, 185, 190 };

          }
        }

        // Ages 23–27 with a negative gap use the declining table; over 32 and 28–32 replace
        // whatever was chosen above.
        if (Age >= 23 && Age < 28 && diff < 0)
          taux = new int[] { 100, 95, 90, 89, 88, 87, 86, 85 };
        if (Age > 32)
          taux = new int[] { 100, 88, 84, 80, 74, 66, 51, 47 };
        else if (Age >= 28 && Age <= 32)
          taux = new int[] { 100, 90, 80, 75, 74, 73, 72, 70 };

        if (taux == null)
          taux = new int[] { 100, 95, 90, 89, 88, 87, 86, 85 };

        TauxSalaire = taux;

        // Players in the UFA pool ask 10% more.
        if (TeamID == League.UFA_TEAM_ID)
          val = Convert.ToInt32(val * 1.1f);

        // Integer division cuts to a multiple of 5000, e.g. 2,847,300 gives 2,845,000.
        val = Convert.ToInt32(val / 5000) * 5000; //arrondir au 5000

        // Two-way seekers are held within 700,000 to 925,000.
        if(WantTwoWay)
        {
          if (val < 700000)
            val = 700000;
          if (val > 925000)
            val = 925000;
        }

        DemandeContratFaiteS = true;
      }

      // The second branch runs only when overall is 75 or more, so the cap to MaxSalary2Way in
      // effect comes from the first test.
      if (Overall < 75)
        val = Math.Min(League.MaxSalary2Way, val);
      else if(Overall < 70)
        val = Math.Min(League.MaxSalary2Way, val);


      // Goalies ask 10% less before the final clamp to the league bounds.
      if (Position == Position.G)
        val = Convert.ToInt32(val * 0.9f);
      val = Math.Max(League.MinSalary, val);
      val = Math.Min(League.MaxSalary, val);

      return val;
    }

    /// <summary>
    /// Returns a term in years and sets DemandeContratFaiteL; while that flag stays set later calls
    /// return 1.
    /// </summary>
    public int GetLenghtRequest()
    {
      int length = 1;
      // First contract asks three years.
      if (!HadContract && !DemandeContratFaiteL)
      {
        length = 3;
        DemandeContratFaiteL = true;
      }
      else if (!DemandeContratFaiteL)
      {
        int min = 0;
        int max = 0;

        // Same gap calculation as GetSalaryRequest, here without the Null motivation override.
        int prospInd = Conv.ToInt(Potential) - 2;
        if (prospInd < 0)
          prospInd = 0;

        int notVal = GetEchelleJoueur();
        int bonus = 0;
        int diff = prospInd - notVal;
        //ils veulent pas rester longtemps
        if (notVal == 0)
        {
          // Tier 0 players that are older or over-rated ask two or three years; gaps outside the
          // listed cases leave both bounds 0.
          if (Age > 22 || diff < 0)
          {
            min = 2;
            max = 3;
          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 1;
                max = 3;
                break;
              case 1:
                min = 1;
                max = 3;
                break;
              case 2:
                min = 1;
                max = 2;
                break;
              case 3:
                min = 1;
                max = 2;
                break;
              case 4:
                min = 1;
                max = 2;
                break;
              case 5:
                min = 1;
                max = 2;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 1)
        {
          if (Age >= 24 || diff < 0)
          {
            min = 2;
            max = 3;
          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 1;
                max = 2;
                break;
              case 1:
                min = 2;
                max = 3;
                break;
              case 2:
                min = 2;
                max = 3;
                break;
              case 3:
                min = 1;
                max = 2;
                break;
              case 4:
                min = 1;
                max = 2;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 2)
        {
          // Tier 2 young players with a gap of two or three ask the full eight years.
          if (Age >= 23 || diff <= 0 || Motivation == Motivation.Poor || Motivation == Motivation.Low)
          {
            min = 2;
            max = 4;
          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 2;
                max = 4;
                break;
              case 1:
                min = 3;
                max = 5;
                break;
              case 2:
                min = 8;
                max = 8;
                break;
              case 3:
                min = 8;
                max = 8;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 3)
        {
          if (Age >= 24 || diff < 0)
          {
            min = 4;
            max = 5;
          }
          else
          {
            switch (diff)
            {
              case 0:
                min = 6;
                max = 7;
                break;
              case 1:
                min = 8;
                max = 8;
                break;
              case 2:
                min = 8;
                max = 8;
                break;
              default:
                break;
            }
          }
        }
        else if (notVal == 4)
        {
          if (Age >= 24 || diff < 0)
          {
            min = 6;
            max = 7;
            if(Overall >= 93)
            {
              min = 7;
              max = 8;
            }
          }
          else
          {
            min = 8;
            max = 8;
          }
        }
        else if (notVal == 5)
        {
          min = 8;
          max = 8;
        }

        // Low or poor motivation under 24 overrides the table with two or three years.
        if (Motivation == Motivation.Low || Motivation == Motivation.Poor)
        {
          if (Age < 24)
          {
            min = 2;
            max = 3;
          }
        }

        // From 25, overall 82 or less asks one to three years and 83 asks one to four, overriding
        // everything above.
        if (Age >= 25)
        {
          if(Overall <= 82)
          {
            min = 1;
            max = 3;
          }
          else if(Overall <= 83)
          {
            min = 1;
            max = 4;
          }
        }

        // The term is drawn from min to max, both included.
        if (min != max)
          length = League.Generator.Next(min, max + 1);
        else
          length = min;

        // Age trims the term: one year off past 33, two past 36, and past 38 the term is cut to
        // two, e.g. a drawn 4 becomes 2; the result is never below 1.
        if (Age > 33)
          bonus--;
        if (Age > 36)
          bonus--;

        if (Age > 38)
        {
          bonus = -1 * (length - 2);
        }

        length += bonus;
        if (length < 1)
          length = 1;

        DemandeContratFaiteL = true;

        // UFA pool players ask at most seven years.
        if (TeamID == League.UFA_TEAM_ID && length == 8)
          length = 7;
      }

      // A term over eight is printed to the console and returned unchanged.
      if (length > 8)
        System.Console.WriteLine(LastName + " " + length.ToString());
      return length;
    }

    /// <summary>
    /// Cap weight when the lineup state is given: full salary on the lineup; otherwise half of a
    /// salary of 1,075,000 or more for an uninjured player, else 0.
    /// </summary>
    public int GetCapWeight(bool onLineup)
    {
      if(HasValidContract())
      {
        if (onLineup)
          return Contract.Salary;

        if (Contract.Salary >= 1075000 && Injuries.Count == 0)
          return Math.Max(Convert.ToInt32(Contract.Salary * 0.5f), 325000);
        return 0;
      }
      
      return 0;
    }

    /// <summary>
    /// Same weights driven by OnRoster, and here validity means a non-null contract that is not
    /// expired rather than HasValidContract.
    /// </summary>
    public int GetCapWeight()
    {
      int weight = 0;

      if (Contract != null && !Contract.IsExpired)
      {
        if (OnRoster)
          weight = Contract.Salary;
        else if (Contract.Salary >= 1075000 && Injuries.Count == 0)
          weight = Math.Max(Convert.ToInt32(Contract.Salary * 0.5f), 325000);
      }

      return weight;
    }

    /// <summary>
    /// Overall tiers: under 80 gives 0, 80–81 gives 1, 82–84 gives 2, 85–87 gives 3, 88–92 gives 4
    /// and 93 or more gives 5.
    /// </summary>
    public int GetEchelleJoueur() //Correspondance avec le potentiel
    {
      int val = 0;
      int ovr = Overall;
      if (ovr >= 93)
        val = 5;
      if (ovr >= 88 && ovr < 93)
        val = 4;
      if (ovr >= 85 && ovr < 88)
        val = 3;
      if (ovr >= 82 && ovr < 85)
        val = 2;
      if (ovr >= 80 && ovr < 82)
        val = 1;
      return val;
    }

    /// <summary>
    /// ChangedTeam also runs so stat lines match the current team.
    /// </summary>
    public void SetAutoGenerated(bool auto)
    {
      AutoGenerated = auto;
      ChangedTeam();
    }

    /// <summary>
    /// Overall pick is (round − 1) × team count + pick in round, e.g. round 2 pick 5 with 32 teams
    /// is 37; the drafting team must still be in League.TeamList because the lookup indexes the
    /// first match.
    /// </summary>
    public String GetDraft()
    {
      String s = "Undrafted";

      int id = (Drafted[1] - 1) * League.TeamList.Count + Drafted[2];

      if (Drafted[0] > 1950)
        s = Drafted[0].ToString() + " Draft - Round " +
            Drafted[1].ToString() + " - (" + id.ToString() + ") by " +
            League.TeamList.Where(x => x.ID == Drafted[3]).ToList()[0].CityName;

      return s;
    }

    public void AddTrophy(Trophy t)
    {
      TrophyList.Add(t);
    }

    /// <summary>
    /// Counts only Offense above 70, scaled by the player type factor and truncated, e.g. Offense
    /// 85 for SNP gives 15 × 1.3 = 19.5, so 19.
    /// </summary>
    public int GetOffensiveWeight()
    {
      int weight = Offense - 70;
      if (weight < 0)
        weight = 0;

      return (int)(weight * FacteurPlayerType());
    }

    /// <summary>
    /// Player types not listed keep a factor of 1.
    /// </summary>
    public float FacteurPlayerType()
    {
      float mult = 1;
      if (PlayerType == PlayerType.DFD)
        mult = 0.4f;
      else if (PlayerType == PlayerType.TWD)
        mult = 0.6f;
      else if (PlayerType == PlayerType.OFD)
        mult = 0.8f;
      else if (PlayerType == PlayerType.SNP)
        mult = 1.3f;
      else if (PlayerType == PlayerType.TWF)
        mult = 1.05f;
      else if (PlayerType == PlayerType.PLM)
        mult = 1.3f;
      else if (PlayerType == PlayerType.ENF)
        mult = 0.8f;
      else if (PlayerType == PlayerType.PWF)
        mult = 0.9f;

      return mult;
    }

    /// <summary>
    /// Drops null lines and regular-season lines without games, then makes sure the current team
    /// and its affiliate each have a line for this year.
    /// </summary>
    public void ChangedTeam()
    {
      if (CareerStats == null)//Au chargement des vieilles sauvegardes
        CareerStats = new List<Stats>();

      CareerStats.RemoveAll(x => x == null || (x.GamePlayed == 0 && x.Type == StatType.Season));

      // The unsigned RFA and UFA pool teams get no lines; for other teams GetTeam must find the
      // team, since its Affiliate is read.
      if (TeamID != League.UNSIGNED_RFA_TEAM_ID && TeamID != League.UFA_TEAM_ID)
      {
        AddStat(LeagueId.Major, TeamID, StatType.Season, League.Year);
        AddStat(LeagueId.Minor, GetTeam().Affiliate, StatType.Season, League.Year);
      }
    }

    /// <summary>
    /// Skips adding when a line for the same league, team, type and season already exists, so
    /// repeated calls are harmless.
    /// </summary>
    public void AddStat(LeagueId league, int teamId, StatType type, int season)
    {
      bool already = CareerStats.Count(x => x.Team == teamId && x.Type == type && x.Season == season && x.League == league) > 0;
      if (!already)
      {
        Stats stat = new Stats(league, teamId, type, season, ID);
        CareerStats.Add(stat);
      }
    }

    /// <summary>
    /// Each AddHistory overload wraps the matching History constructor and appends the entry.
    /// </summary>
    public void AddHistory(HistoryTransaction t, int teamId, int teamTwo, DateTime date)
    {
      History.Add(new History(t, teamId, teamTwo, date));
    }

    public void AddHistory(HistoryTransaction t, int teamId, DateTime date)
    {
      History.Add(new History(t, teamId, date));
    }

    public void AddHistory(HistoryTransaction t, String text)
    {
      History.Add(new History(t, text));
    }

    public void AddHistory(HistoryTransaction t, DateTime date, String text)
    {
      History.Add(new History(t, date, text));
    }

    public void AddHistory(HistoryTransaction t, int teamId, DateTime date, Contract c)
    {
      History.Add(new History(t, teamId, date, c));
    }

    public void AddHistory(HistoryTransaction t, DateTime date, Trophy tr)
    {
      History.Add(new History(t, date, tr));
    }

    /// <summary>
    /// Looks at trades within the last 30 game days where the team appears on either side, so a
    /// trade away from t counts too.
    /// </summary>
    public bool WasTradedToThisTeam(Team t)
    {
      return History.Where(x => x.Transaction == HistoryTransaction.Trade && (League.Today.Date - x.Date).TotalDays <= 30 && (x.TeamOne == t.ID || x.TeamTwo == t.ID)).ToList().Count > 0;
    }

    /// <summary>
    /// Maps Top6, Top9 and Bottom9 to position-specific labels; any other potential, Franchise
    /// included, shows its enum name.
    /// </summary>
    public String GetPotentialString()
    {
      String str = "Franchise";
      if (Potential == Potential.Top6)
      {
        if (Position == Position.D)
          str = "Top 4";
        else if (Position == Position.G)
          str = "Starter";
        else
          str = "Top 6";
      }
      else if (Potential == Potential.Top9)
      {
        if (Position == Position.D)
          str = "Top 6";
        else if (Position == Position.G)
          str = "Low Starter";
        else
          str = "Top 9";
      }
      else if (Potential == Potential.Bottom9)
      {
        if (Position == Position.D)
          str = "7th D";
        else if (Position == Position.G)
          str = "Backup";
        else
          str = "4th line";
      }
      else
        str = Potential.ToString();
      return str;
    }

    /// <summary>
    /// Same mapping for an arbitrary potential, still using this player's position.
    /// </summary>
    public String GetPotentialString(Potential potential)
    {
      String str = "Franchise";
      if (potential == Potential.Top6)
      {
        if (Position == Position.D)
          str = "Top 4";
        else if (Position == Position.G)
          str = "Starter";
        else
          str = "Top 6";
      }
      else if (potential == Potential.Top9)
      {
        if (Position == Position.D)
          str = "Top 6";
        else if (Position == Position.G)
          str = "Low Starter";
        else
          str = "Top 9";
      }
      else if (potential == Potential.Bottom9)
      {
        if (Position == Position.D)
          str = "7th D";
        else if (Position == Position.G)
          str = "Backup";
        else
          str = "4th line";
      }
      else
        str = potential.ToString();
      return str;
    }

    /// <summary>
    /// Age alone decides: 26 or younger.
    /// </summary>
    private bool RFANow()
    {
      return Age <= 26;
    }

    public void SetHadContract()
    {
      if (!HadContract)
        HadContract = true;
    }

    public override string ToString()
    {
      return FirstName + " " + LastName;
    }

    /// <summary>
    /// Swaps the number in the team's used list, sets the favourite number if none, and keeps the
    /// per-team history with the current team at the front; with no team nothing changes.
    /// </summary>
    public void SetNumber(int number)
    {
      Team team = GetTeam();
      if(team != null)
      {
        team.Numbers.Remove(Number);
        Number = number;
        team.Numbers.Add(Number);
        if (FavoriteNumber == 0)
          FavoriteNumber = Number;
        // Number 0 is not recorded in the history.
        if(number != 0)
        {
          int[] arr = new int[] { TeamID, number };
          // FirstOrDefault yields null when the pair is absent, and IndexOf of that null gives −1.
          int index = Numbers.IndexOf(Numbers.FirstOrDefault(x => x[0] == arr[0] && x[1] == arr[1]));
          if (index == -1)
          {
            // A front entry for this team with a different number is overwritten in place;
            // otherwise the new pair goes to the front, and an existing pair further back is moved
            // to the front.
            if (Numbers.Count > 0 && Numbers[0][0] == TeamID && Numbers[0][1] != number)
              Numbers[0][1] = number;
            else
              Numbers.Insert(0, new int[] { TeamID, number });
          }
          else if(index > 0)
          {
            Numbers.RemoveAt(index);
            Numbers.Insert(0, arr);
          }
        }
      }
    }

    /// <summary>
    /// Clears the qualified flag as a side effect once a real contract exists, with a length above
    /// 0 and salary above MinSalary.
    /// </summary>
    public bool IsQA()
    {
      if (QA)
      {
        if (Contract != null)
          if (Contract.Lenght > 0 && Contract.Salary > League.MinSalary)
            QA = false;
      }
      return QA;
    }

    public bool IsCaptain(Team team)
    {
      return team.Captain == ID;
    }

    public bool IsAlternateOne(Team team)
    {
      return team.AlternateOne == ID;
    }

    public bool IsAlternateTwo(Team team)
    {
      return team.AlternateTwo == ID;
    }

    /// <summary>
    /// Sums every current injury's penalty, but only while the player is not on injury reserve.
    /// </summary>
    public int GetInjuryPenalty()
    {
      if(Injuries != null && Injuries.Count > 0 && OnInjuryReserve == 0)
        return Injuries.Sum(x=>x.RatingPenalty);
      return 0;
    }

    /// <summary>
    /// Floors the float and converts it to a short, e.g. 2.9 gives 2.
    /// </summary>
    public int GetInjuryResistance()
    {
      return Convert.ToInt16(Math.Floor(InjuryResistance));
    }

    /// <summary>
    /// Casts a draw of 2, 3 or 4 to Motivation as a severity; Low adds 0.075 resistance and 2 days,
    /// Medium 0.15 and 6, any other value 0.25 and 10.
    /// </summary>
    public void InjuryGenerator()
    {
      Motivation nRand = (Motivation)League.Generator.Next(2,5);
      int time = 0;

      if (nRand == Motivation.Low) {
        InjuryResistance += 0.075f;
        time = 2;
      }
      else if (nRand == Motivation.Medium) {
        InjuryResistance += 0.15f;
        time = 6;
      }
      else {
        InjuryResistance += 0.25f;
        time = 10;
      }


      // Resistance never goes above 3.
      InjuryResistance = Math.Min(3f, InjuryResistance);
      Injuries.Add(new Injury(League.Today.Date, time, nRand));

      // Both 1 (on roster) and −1 are nonzero, so penalty, call-up and daily cap hit treat either
      // as on reserve.
      OnInjuryReserve = (OnRoster ? 1 : -1);
    }

    private String GetShortFirstName()
    {
      return FirstName[0].ToString() + ". ";
    }

    /// <summary>
    /// Picks the name list by country, with any other country using ListeNomR.
    /// </summary>
    public void GenerateLastName()
    {
      List<string> tempList;
      if (Country == Country.CAN)
        tempList = RookieFactory.ListeNomC;
      else if (Country == Country.USA)
        tempList = RookieFactory.ListeNomA;
      else if (Country == Country.FIN)
        tempList = RookieFactory.ListeNomF;
      else if (Country == Country.SWE)
        tempList = RookieFactory.ListeNomS;
      else if (Country == Country.CZE)
        tempList = RookieFactory.ListeNomT;
      else
        tempList = RookieFactory.ListeNomR;

      LastName = tempList[League.Generator.Next(0, tempList.Count)];
    }

    public int GetSalary()
    {
      if (Contract != null)
        return Contract.Salary;
      return 0;
    }

    public int GetLenght()
    {
      if (Contract != null)
        return Contract.Lenght;
      return 0;
    }

    /// <summary>
    /// Normally "lengthxsalary"; a zero or temporary contract shows "RFA | QO" or "RFA" for
    /// RFA-aged players and "UFA" when the length is 0; without a contract the contract type name
    /// is shown.
    /// </summary>
    public String GetShortContractString()
    {
      String len = Contract != null ? Contract.Lenght.ToString() + "x" + Conv.ToString(Contract.Salary) : ContractType.ToString();
      if (Contract != null)
      {
        if (Contract.Lenght == 0 || Contract.Salary == 0 || Contract.Temporary)
        {
          if (RFA)
          {
            if (IsQA())
              len = "RFA | QO";
            else
              len = "RFA";
          }
          else
          {
            if (Contract.Lenght == 0)
              len = "UFA";
            
          }
        }
      }
        
      return len;
    }

    public String GetExtensionString()
    {
      if (Contract != null && Contract.Extension != null)
        return Contract.Extension.Lenght.ToString() + "x" + Conv.ToString(Contract.Extension.Salary);
      return "";
    }

    /// <summary>
    /// Negative team ids are searched among international teams; null when no team matches.
    /// </summary>
    public Team GetTeam()
    {
      if(TeamID < 0)
        return League.InternationalTeams.FirstOrDefault(x => x.ID == TeamID);
      return League.TeamList.FirstOrDefault(x => x.ID == TeamID);
    }

    /// <summary>
    /// A player away at a tournament or on injury reserve cannot be called up.
    /// </summary>
    public Response CanBeCallUp()
    {
      if (OnTournament)
        return Response.OnTournament;
      if (OnInjuryReserve != 0)
        return Response.OnInjuryReserve;
      return Response.Ok;
    }

    /// <summary>
    /// Adds the dead cap contract from Contract.Buyout to the team and clears any captaincy;
    /// GetTeam must return a team, and TeamID is not changed here.
    /// </summary>
    public void Buyout()
    {
      Team team = GetTeam();
      Contract f = Contract.Buyout(this);
      team.DeadCapSpace.Add(f);
      ClearCaptain(team);
    }

    /// <summary>
    /// Requires a contract, since the RFA conversion is applied to it.
    /// </summary>
    public void Qualify()
    {
      QA = true;
      Contract.SetToRFA();
    }

    /// <summary>
    /// 0 means no earlier overall was recorded.
    /// </summary>
    public int GetDeltaOverall()
    {
      if (PreviousOverall != 0)
        return Overall - PreviousOverall;
      return 0;
    }

    /// <summary>
    /// Forwards by overall: 88 first line, 85 second, 82 third, 77 fourth, 75 scratched, below
    /// minor league; TradeRoleValue runs 4 down to 0, e.g. a forward at 83 is third line with value
    /// 2.
    /// </summary>
    protected void SetRole()
    {
      int overall = Overall;
      if (Position != Position.G && Position != Position.D)
      {

        if (overall >= 88)
        {
          Role = Role.FirstLine;
          TradeRoleValue = 4;
        }
        else if (overall >= 85)
        {
          Role = Role.SecondLine;
          TradeRoleValue = 3;
        }
        else if (overall >= 82)
        {
          Role = Role.ThirdLine;
          TradeRoleValue = 2;
        }
        else if (overall >= 77)
        {
          Role = Role.FourthLine;
          TradeRoleValue = 1;
        }
        else if (overall >= 75)
        {
          Role = Role.Scratched;
          TradeRoleValue = 0;
        }
        else
        {
          Role = Role.MinorLeague;
          TradeRoleValue = 0;
        }
          

        return;
      }

      // Defensemen use 88, 83, 78 and 75, and a scratched defenseman keeps a trade value of 1.
      if (Position == Position.D)
      {
        if (overall >= 88)
        {
          Role = Role.FirstPair;
          TradeRoleValue = 4;
        }
        else if (overall >= 83)
        {
          Role = Role.SecondPair;
          TradeRoleValue = 3;
        }
        else if (overall >= 78)
        {
          Role = Role.ThirdPair;
          TradeRoleValue = 2;
        }
        else if (overall >= 75)
        {
          Role = Role.Scratched;
          TradeRoleValue = 1;
        }
        else
        {
          Role = Role.MinorLeague;
          TradeRoleValue = 0;
        }

        return;
      }

      // Goalies are starters from 85 and backups from 78.
      if (Position == Position.G)
      {
        if (overall >= 85)
        {
          TradeRoleValue = 2;
          Role = Role.Starter;
        }
        else if (overall >= 78)
        {
          TradeRoleValue = 1;
          Role = Role.Backup;
        }
        else
        {
          Role = Role.MinorLeague;
          TradeRoleValue = 0;
        }
          
        return;
      }
    }

    /// <summary>
    /// Scores each lineup slot as 55% role fit plus 45% rating, where role fit is 100 on the best
    /// line, 95 one line away and 10 less per line otherwise.
    /// </summary>
    public void SetFavoriteLineupPosition()
    {
      // Overall is clamped to 76–92 and mapped to 10–170, e.g. 85 gives 100.
      int overall = Convert.ToInt32(10 * (Math.Max(76, Math.Min(92, Overall)) - 75));

      float weightOptimal = 0.55f;
      float weightRole = 1 - weightOptimal;
      int lineDecrement = 10;

      if (Position == Position.C)
      {
        FavoritesLineupPosition = new List<List<int>>(new List<int>[]{ new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })});

        int bestLine = GetOptimalLineFromRole();

        for (int i = 0; i < 4; i++)
        {
          int nRank = Math.Abs(bestLine - (i + 1));
          float factAbs = nRank == 1 ? 0.5f : 1f;
          int roleRank = Convert.ToInt32(100 - lineDecrement * nRank * factAbs);

          for (int j = 0; j < 3; j++)
          {
            if (j == 1)
              FavoritesLineupPosition[i][j] = Convert.ToInt32(roleRank * weightOptimal + overall * weightRole);
            else
            {
              int decay = roleRank - 5;
              FavoritesLineupPosition[i][j] = Convert.ToInt32(decay * weightOptimal + overall * weightRole);
            }
          }
        }
      }
      else if (Position == Position.LW)
      {
        // Left wings prefer slot 0, lose 10 in slot 2 and 60 in slot 1, e.g. best line at overall
        // 85: 100, 67 and 94.5, which Convert.ToInt32 rounds to the even 94.
        FavoritesLineupPosition = new List<List<int>>(new List<int>[]{ new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })});

        int bestLine = GetOptimalLineFromRole();

        for (int i = 0; i < 4; i++)
        {
          int nRank = Math.Abs(bestLine - (i + 1));
          float factAbs = nRank == 1 ? 0.5f : 1f;
          int roleRank = Convert.ToInt32(100 - lineDecrement * nRank * factAbs);


          int scratchDecrement = 60;
          int pressBoxDecrement = 10;
          for (int j = 0; j < 3; j++)
          {
            if (j == 0)
              FavoritesLineupPosition[i][j] = Convert.ToInt32(roleRank * weightOptimal + overall * weightRole);
            else if (j == 1)
              FavoritesLineupPosition[i][j] = Convert.ToInt32((roleRank - scratchDecrement) * weightOptimal + overall * weightRole);
            else
              FavoritesLineupPosition[i][j] = Convert.ToInt32((roleRank - pressBoxDecrement) * weightOptimal + overall * weightRole);
          }
        }
      }
      else if (Position == Position.RW)
      {
        // Right wings mirror left wings: slot 2 preferred, slot 0 minus 10, slot 1 minus 60.
        FavoritesLineupPosition = new List<List<int>>(new List<int>[]{ new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })
                                                               , new List<int>(new int[] { 0, 0, 0 })});

        int bestLine = GetOptimalLineFromRole();

        for (int i = 0; i < 4; i++)
        {
          int nRank = Math.Abs(bestLine - (i + 1));
          float factAbs = nRank == 1 ? 0.5f : 1f;
          int roleRank = Convert.ToInt32(100 - lineDecrement * nRank * factAbs);

          int scratchDecrement = 60;
          int pressBoxDecrement = 10;
          for (int j = 0; j < 3; j++)
          {
            if (j == 2)
              FavoritesLineupPosition[i][j] = Convert.ToInt32(roleRank * weightOptimal + overall * weightRole);
            else if (j == 1)
              FavoritesLineupPosition[i][j] = Convert.ToInt32((roleRank - scratchDecrement) * weightOptimal + overall * weightRole);
            else
              FavoritesLineupPosition[i][j] = Convert.ToInt32((roleRank - pressBoxDecrement) * weightOptimal + overall * weightRole);
          }
        }
      }
      else if (Position == Position.D)
      {
        // Defense uses three pairs of two slots.
        FavoritesLineupPosition = new List<List<int>>(new List<int>[]{ new List<int>(new int[] { 0, 0 })
                                                               , new List<int>(new int[] { 0, 0 })
                                                               , new List<int>(new int[] { 0, 0 })});

        int bestLine = GetOptimalLineFromRole();
        

        for (int i = 0; i < 3; i++)
        {
          // The 0.5 factor applies only one pair below the best, so dropping a pair costs 5 while
          // moving up a pair costs 10.
          int nRank = bestLine - (i + 1);
          float factAbs = nRank == -1 ? 0.5f : 1f;
          int roleRank = Convert.ToInt32(100 - lineDecrement * Math.Abs(nRank) * factAbs);

          int pressBoxDecrement = 10;

          float factModH = 2f;

          for (int j = 0; j < 2; j++)
          {
            int modHand = 0;
            // The hand penalty is 20 on the first two pairs and 8 on the third.
            if (i == 2)
              factModH = 0.8f;

             
            // Left-handed players are penalized in slot 1 and right-handed in slot 0, e.g. best
            // pair 1, overall 85: slot 0 scores 100 and slot 1 scores 89.
            if (Handed == Handed.L && j == 1) 
              modHand = Convert.ToInt32(pressBoxDecrement * factModH);
            else if (Handed == Handed.R && j == 0) 
              modHand = Convert.ToInt32(pressBoxDecrement * factModH);

            FavoritesLineupPosition[i][j] = Convert.ToInt32((roleRank - modHand) * weightOptimal + overall * weightRole);
          }
        }
      }
    }

    /// <summary>
    /// Any role without a line or pair, such as scratched, minor league or goalie roles, gives 5.
    /// </summary>
    private int GetOptimalLineFromRole()
    {
      if(Role == Role.FirstLine || Role == Role.FirstPair)
        return 1;
      if(Role == Role.SecondLine || Role == Role.SecondPair)
        return 2;
      if(Role == Role.ThirdLine || Role == Role.ThirdPair)
        return 3;
      if(Role == Role.FourthLine)
        return 4;

      return 5;
    }

    /// <summary>
    /// Adds this year's playoff lines for the team and its affiliate; GetTeam must find the team.
    /// </summary>
    public void SetPlayoffsStats() //Ajout des stats de la ligue mineure
    {
      AddStat(LeagueId.Major, TeamID, StatType.Playoffs, League.Year);
      AddStat(LeagueId.Minor, GetTeam().Affiliate, StatType.Playoffs, League.Year);
    }

    /// <summary>
    /// toi is total seconds, e.g. 6000 over 5 games is 1200 seconds, shown as "20:00"; zero games
    /// gives "00:00".
    /// </summary>
    public String GetAverageTOI(int toi, int game)
    {
      String result = "00:00";
      if(game > 0)
      {
        int totSec = toi / game;
        int min  = totSec / 60;
        int sec = totSec % 60;
        result = (min <= 9 ? "0" + min.ToString() : min.ToString()) + ":" + (sec <= 9 ? "0" + sec.ToString() : sec.ToString());
      }
      return result;
    }

    /// <summary>
    /// Last with a predicate throws when no line matches, so these require an existing current-year
    /// line.
    /// </summary>
    public Stats GetStats(StatType type, LeagueId league, int team)
    {
      return CareerStats.Last(x => x.Type == type && x.Season == League.Year && x.League == league && x.Team == team);
    }

    public Stats GetStats(StatType type, LeagueId league)
    {
      return CareerStats.Last(x => x.Type == type && x.Season == League.Year && x.League == league);
    }
    //thisyears
    public Stats GetThisYearStats(StatType type, LeagueId league)
    {
      // Regular season goes to ThisYearStats, which can return null; playoffs and other types use
      // First and throw when nothing matches.
      if (type == StatType.Season)
        return ThisYearStats(league);
      else if (type == StatType.Playoffs)
        return CareerStats.First(x => x.Type == type && x.Season == League.Year && x.League == league);
      return CareerStats.First(x => x.Type == type && x.Season == League.Year);
    }

    /// <summary>
    /// Adds together all current-year non-playoff lines for the league with the Stats + operator,
    /// so a player moved between teams gets one combined line.
    /// </summary>
    public Stats ThisYearStats(LeagueId league)
    {
      List<Stats> result = CareerStats.Where(x => x.League == league && x.Season == League.Year && x.Type != StatType.Playoffs).ToList();
      if (result.Count == 0)
        return null;

      Stats s = result.First();
      for(int i = 1; i < result.Count; i++)
        s = s + result[i];

      return s;
    }

    public Stats ThisYearStatsPlayoffs(LeagueId league)
    {
      return CareerStats.FirstOrDefault(x => x.League == league && x.Season == League.Year && x.Type == StatType.Playoffs);
    }

    //Fonctions reliees a la Contrainte
    public bool HasValidContract()
    {
      // Valid means a length above 0 and a salary of at least half MinSalary, e.g. 375,000 when
      // MinSalary is 750,000.
      return Contract != null && Contract.Salary >= League.MinSalary * 0.5f && Contract.Lenght > 0;
    }

    /// <summary>
    /// Overall bands: 75 or less Minor, 78 Depth, 81 Bottom9, 84 Top9, 87 Top6, 92 Elite, above
    /// that Franchise.
    /// </summary>
    private Potential GetProtentialFromOverall(int overall)
    {
      if (overall <= 75)
        return Potential.Minor;
      if (overall <= 78)
        return Potential.Depth;
      if (overall <= 81)
        return Potential.Bottom9;
      if (overall <= 84)
        return Potential.Top9;
      if (overall <= 87)
        return Potential.Top6;
      if (overall <= 92)
        return Potential.Elite;
      return Potential.Franchise;
    }

    //PLAYER PROGRESSION GENERATION
    public void GenerateProgressionInformations(bool fast = false)
    {
      // Chooses roll thresholds by motivation and five target bands by potential, rolls a band,
      // fixes MaxOverall and a curve, then plans per-step gains until the end-of-growth age.
      int[] ageDistrib = null;
      List<int[]> progRange = new List<int[]>();

      int progFac = League.GameConfig.ProspectProgression;
      if(Motivation == Motivation.Elite)
      {
        // SlideriseArray lowers the thresholds by the ProspectProgression setting, clamped to
        // 0–99, so more rolls reach higher bands, e.g. 10 turns {1,3,60,85} into {0,0,50,75}.
        ageDistrib = SlideriseArray(new int[]{1,3,60,85 }, progFac * -1);
        if(Potential == Potential.Franchise)
        {
          progRange = new List<int[]>()
          {
            new int[] { 83, 87 },
            new int[] { 88, 93 },
            new int[] { 94, 96 },
            new int[] { 97, 98 },
            new int[] { 98, 99 }
          };
        }else if (Potential == Potential.Elite)
        {
          progRange = new List<int[]>()
          {
            new int[] { 80, 84 },
            new int[] { 85, 87 },
            new int[] { 88, 91 },
            new int[] {92,92 },
            new int[] { 92, 92 },
          };
        }
        else if (Potential == Potential.Top6)
        {
          progRange = new List<int[]>()
          {
            new int[] { 78, 80 },
            new int[] { 81, 84 },
            new int[] { 85, 87 },
            new int[] { 87, 87 },
            new int[] { 87, 87 },
          };
        }else if(Potential == Potential.Top9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 76, 79 },
            new int[] { 80, 82 },
            new int[] { 82, 83 },
            new int[] { 84, 84 },
            new int[] { 85, 85 },
          };
        }else if (Potential == Potential.Bottom9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 70, 72 },
            new int[] { 73, 75 },
            new int[] { 76, 80 },
            new int[] { 81, 81 },
            new int[] { 82, 82 },
          };
        }
        else if (Potential == Potential.Depth)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 68 },
            new int[] { 69, 72 },
            new int[] { 73, 74 },
            new int[] { 76, 76 },
            new int[] { 77, 77 },
          };
        } 
        else if (Potential == Potential.Minor)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 64 },
            new int[] { 65, 69 },
            new int[] { 70, 73 },
            new int[] { 74, 74 },
            new int[] { 75, 75 },
          };
        }
      }else if(Motivation == Motivation.High)
      {
        ageDistrib = SlideriseArray(new int[]{ 3, 10, 75, 95 }, progFac * -1);
        if (Potential == Potential.Franchise)
        {
          progRange = new List<int[]>()
          {
            new int[] { 83, 87 },
            new int[] { 88, 93 },
            new int[] { 94, 96 },
            new int[] { 97, 98 },
            new int[] { 98, 99 }
          };
        }
        else if (Potential == Potential.Elite)
        {
          progRange = new List<int[]>()
          {
            new int[] { 79, 83 },
            new int[] { 84, 87 },
            new int[] { 88, 91 },
            new int[] {92,92 },
            new int[] { 92, 92 },
          };
        }
        else if (Potential == Potential.Top6)
        {
          progRange = new List<int[]>()
          {
            new int[] { 77, 80 },
            new int[] { 81, 84 },
            new int[] { 85, 86 },
            new int[] { 87, 87 },
            new int[] { 87, 87 },
          };
        }
        else if (Potential == Potential.Top9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 75, 78 },
            new int[] { 79, 82 },
            new int[] { 82, 83 },
            new int[] { 84, 84 },
            new int[] { 85, 85 },
          };
        }
        else if (Potential == Potential.Bottom9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 70, 72 },
            new int[] { 73, 75 },
            new int[] { 76, 80 },
            new int[] { 81, 81 },
            new int[] { 82, 82 },
          };
        }
        else if (Potential == Potential.Depth)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 68 },
            new int[] { 69, 72 },
            new int[] { 73, 74 },
            new int[] { 76, 76 },
            new int[] { 77, 77 },
          };
        }
        else if (Potential == Potential.Minor)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 64 },
            new int[] { 65, 69 },
            new int[] { 70, 73 },
            new int[] { 74, 74 },
            new int[] { 75, 75 },
          };
        }
      }else if(Motivation == Motivation.Medium)
      {
        ageDistrib = SlideriseArray(new int[] { 10, 35, 90, 97 }, progFac * -1);
        if (Potential == Potential.Franchise)
        {
          progRange = new List<int[]>()
          {
            new int[] { 83, 87 },
            new int[] { 88, 93 },
            new int[] { 94, 96 },
            new int[] { 97, 98 },
            new int[] { 98, 99 }
          };
        }
        else if (Potential == Potential.Elite)
        {
          progRange = new List<int[]>()
          {
            new int[] { 77, 81 },
            new int[] { 82, 87 },
            new int[] { 88, 91 },
            new int[] {92,92 },
            new int[] { 92, 92 },
          };
        }
        else if (Potential == Potential.Top6)
        {
          progRange = new List<int[]>()
          {
            new int[] { 75, 77 },
            new int[] { 79, 84 },
            new int[] { 85, 87 },
            new int[] { 87, 87 },
            new int[] { 87, 87 },
          };
        }
        else if (Potential == Potential.Top9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 74, 77 },
            new int[] { 78, 81 },
            new int[] { 82, 83 },
            new int[] { 84, 84 },
            new int[] { 85, 85 },
          };
        }
        else if (Potential == Potential.Bottom9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 70, 72 },
            new int[] { 73, 75 },
            new int[] { 76, 80 },
            new int[] { 81, 81 },
            new int[] { 82, 82 },
          };
        }
        else if (Potential == Potential.Depth)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 68 },
            new int[] { 69, 72 },
            new int[] { 73, 74 },
            new int[] { 76, 76 },
            new int[] { 77, 77 },
          };
        }
        else if (Potential == Potential.Minor)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 64 },
            new int[] { 65, 69 },
            new int[] { 70, 73 },
            new int[] { 74, 74 },
            new int[] { 75, 75 },
          };
        }
      }else if(Motivation == Motivation.Low)
      {
        ageDistrib = SlideriseArray(new int[] { 35, 75, 96, 99 }, progFac * -1);
        if (Potential == Potential.Franchise)
        {
          progRange = new List<int[]>()
          {
            new int[] { 74, 84 },
            new int[] { 85, 90 },
            new int[] { 91, 96 },
            new int[] { 97, 98 },
            new int[] { 98, 99 }
          };
        }
        else if (Potential == Potential.Elite)
        {
          progRange = new List<int[]>()
          {
            new int[] { 75, 81 },
            new int[] { 82, 86 },
            new int[] { 87, 90 },
            new int[] { 91, 91 },
            new int[] { 92, 92 },
          };
        }
        else if (Potential == Potential.Top6)
        {
          progRange = new List<int[]>()
          {
            new int[] { 69, 76 },
            new int[] { 77, 82 },
            new int[] { 83, 87 },
            new int[] { 87, 87 },
            new int[] { 87, 87 },
          };
        }
        else if (Potential == Potential.Top9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 67, 73 },
            new int[] { 74, 80 },
            new int[] { 81, 83 },
            new int[] { 84, 84 },
            new int[] { 85, 85 },
          };
        }
        else if (Potential == Potential.Bottom9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 65, 69 },
            new int[] { 70, 75 },
            new int[] { 76, 80 },
            new int[] { 81, 81 },
            new int[] { 82, 82 },
          };
        }
        else if (Potential == Potential.Depth)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 68 },
            new int[] { 69, 72 },
            new int[] { 73, 74 },
            new int[] { 76, 76 },
            new int[] { 77, 77 },
          };
        }
        else if (Potential == Potential.Minor)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 64 },
            new int[] { 65, 69 },
            new int[] { 70, 73 },
            new int[] { 74, 74 },
            new int[] { 75, 75 },
          };
        }
      }
      else
      {
        ageDistrib = SlideriseArray(new int[] { 45, 90, 97, 99 }, progFac * -1);
        if (Potential == Potential.Franchise)
        {
          progRange = new List<int[]>()
          {
            new int[] { 74, 83 },
            new int[] { 84, 90 },
            new int[] { 91, 96 },
            new int[] { 97, 98 },
            new int[] { 98, 99 }
          };
        }
        else if (Potential == Potential.Elite)
        {
          progRange = new List<int[]>()
          {
            new int[] { 73, 78 },
            new int[] { 79, 86 },
            new int[] { 87, 90 },
            new int[] { 91, 91 },
            new int[] { 92, 92 },
          };
        }
        else if (Potential == Potential.Top6)
        {
          progRange = new List<int[]>()
          {
            new int[] { 69, 74 },
            new int[] { 75, 82 },
            new int[] { 83, 87 },
            new int[] { 87, 87 },
            new int[] { 87, 87 },
          };
        }
        else if (Potential == Potential.Top9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 67, 73 },
            new int[] { 74, 77 },
            new int[] { 79, 83 },
            new int[] { 84, 84 },
            new int[] { 85, 85 },
          };
        }
        else if (Potential == Potential.Bottom9)
        {
          progRange = new List<int[]>()
          {
            new int[] { 65, 69 },
            new int[] { 70, 75 },
            new int[] { 76, 80 },
            new int[] { 81, 81 },
            new int[] { 82, 82 },
          };
        }
        else if (Potential == Potential.Depth)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 68 },
            new int[] { 69, 72 },
            new int[] { 73, 74 },
            new int[] { 76, 76 },
            new int[] { 77, 77 },
          };
        }
        else if (Potential == Potential.Minor)
        {
          progRange = new List<int[]>()
          {
            new int[] { 60, 64 },
            new int[] { 65, 69 },
            new int[] { 70, 73 },
            new int[] { 74, 74 },
            new int[] { 75, 75 },
          };
        }
      }
      


      if(ageDistrib != null)
      {
        // Picks the first threshold above a 0–99 roll, else band 4, e.g. Medium {10,35,90,97} with
        // roll 50 gives band 2.
        int eval = League.Generator.Next(0, 100);
        int index = 4;
        for(int i = 0; i < 4; i++)
        {
          if(eval < ageDistrib[i])
          {
            index = i;
            break;
          }
        }

        int[] prog = progRange[index];
        
        // The band floor is raised to the current overall, and the ceiling to the floor when
        // needed; the arrays are new on each call, so the tables are not changed for later calls.
        if(prog[0] < Overall)
          prog[0] = Overall;

        if (prog[0] > prog[1])
          prog[1] = prog[0];

        // Values of 10 or less count as unset, so an existing target survives repeated calls.
        MaxOverall = MaxOverall <= 10 ? League.Generator.Next(prog[0], prog[1] + 1) : MaxOverall;

        // Motivation below Medium excludes enum value 4 from the curve draw.
        if (ProgressionCurve == ProgressionCurve.None)
          ProgressionCurve = (ProgressionCurve)League.Generator.Next(1, Motivation < Motivation.Medium ? 4 : 5);

        // Young players up to Medium motivation with no projected gain may get a small bump: a
        // draw of −1 to 3 floored at 0, so a gain of 0 is twice as likely.
        if(Age <= 23 && MaxOverall <= Overall && Motivation <= Motivation.Medium)
        {
          int evidence = Math.Max(0, League.Generator.Next(-1, 4));
          if ((Potential == Potential.Franchise && Overall <= 85) || (Potential == Potential.Elite && Overall <= 85) ||
            (Potential == Potential.Top6 && Overall <= 83) || Overall <= 80)
            MaxOverall = Overall + evidence;
        }

        

        // Growth ends at 22–24, 22–25 for Plateau, 20–22 when fast; from 23 it is fixed at 25.
        int endGrow = League.Generator.Next(22, 25);
        if (ProgressionCurve == ProgressionCurve.Plateau)
          endGrow = League.Generator.Next(22, 26);

        if (fast)
          endGrow = League.Generator.Next(20, 23);

        if (Age >= 23)
          endGrow = 25;

        NaturalProgression = new List<int>();
        PotentialProgression = new List<Potential>();
        MotivationProgression = new List<Motivation>();

        if (Overall < MaxOverall)
        {
          int cur = Overall;
          int tar = MaxOverall;
          int curA = Age;

          // When the end age is not after the current age, no steps are planned.
          if (endGrow - curA > 0)
          {
            //Création de la table genérique
            int deltaProgSea = Convert.ToInt32((tar - cur) / (float)(endGrow - curA));
            // Starting the running total one step low makes the last step take the exact
            // remainder, e.g. 70 to 82 over five steps: four steps of 2 and a last of 4.
            int totProg = cur - deltaProgSea;

            for (int i = 0; i < endGrow - curA; i++)
            {
              NaturalProgression.Add(deltaProgSea);
              totProg += deltaProgSea;
            }

            if (NaturalProgression.Count > 0)
            {//Finalisation de la création de la table genérique
              NaturalProgression[NaturalProgression.Count - 1] = tar - totProg;

              //Mise en courbe en fonction de la courbe
              if(ProgressionCurve != ProgressionCurve.Linear)
              {
                // Non-linear curves move gain from later steps to earlier ones pair by pair from
                // the outside, keeping the total, e.g. [2,2,2,2,4] becomes [4,4,2,0,2].
                int haOneDone = NaturalProgression.Count / 2;
                if(NaturalProgression.Count % 2 == 0)
                  haOneDone--;

                for (int i = 0; i < haOneDone; i++)
                {
                  int des = 0;
                  if (i == 0)
                  {
                    if (NaturalProgression[i] < NaturalProgression[NaturalProgression.Count - i - 1])
                      des = NaturalProgression[i];
                    else
                      des = NaturalProgression[NaturalProgression.Count - i - 1];
                  }
                  else
                  {
                    if (NaturalProgression[i - 1] < NaturalProgression[NaturalProgression.Count - i - 2])
                      des = NaturalProgression[i - 1] / i;
                    else
                      des = NaturalProgression[NaturalProgression.Count - i - 2] / i;
                  }
                    
                  
                  NaturalProgression[i] += des;
                  NaturalProgression[NaturalProgression.Count - i - 1] -= des;
                }

                //Logique spe pour les curves différentes de lineaire
                if(ProgressionCurve == ProgressionCurve.Random)
                  NaturalProgression = NaturalProgression.OrderBy(x => League.Generator.Next(0, NaturalProgression.Count)).ToList();
                else if(ProgressionCurve == ProgressionCurve.Plateau)
                {
                  // Plateau sorts gains high to low and places them alternately at the front and
                  // back, e.g. [4,4,2,0,2] becomes [4,2,0,2,4], with the smallest gains in the
                  // middle.
                  List<int> temp = NaturalProgression.OrderByDescending(x => x).ToList();
                  int progIndex = 0, numPop = 0;
                  while (progIndex < NaturalProgression.Count)
                  {
                    NaturalProgression[numPop] = temp[progIndex++];
                    if(progIndex < NaturalProgression.Count)
                    {
                      NaturalProgression[NaturalProgression.Count - 1 - numPop] = temp[progIndex++];
                      numPop++;
                    }
                  }
                }
              }else{ //Code spe pour lineaire purement
                // Linear takes one point from each step and hands the same total back in random
                // amounts, the last step taking what remains, then shuffles; the sum stays the
                // same.
                int remainingStep = NaturalProgression.Count;

                for (int j = 0; j < remainingStep; j++)
                  NaturalProgression[j]--;

                for (int i = 0; i < NaturalProgression.Count; i++)
                {
                  if (remainingStep > 0)
                  {
                    // A draw of 0 to remaining − 1, so no step other than the last takes
                    // everything at once.
                    int toBack = remainingStep == 1 ? 1 : League.Generator.Next(0, remainingStep);
                    if (i == NaturalProgression.Count - 1)
                      toBack = remainingStep;

                    remainingStep -= toBack;
                    NaturalProgression[i] += toBack;
                  }
                }

                // OrderBy evaluates a random key once per element, which shuffles the list.
                NaturalProgression = NaturalProgression.OrderBy(x => League.Generator.Next(0, NaturalProgression.Count)).ToList();
              }
              
              //qualité en temps, niveau et motivation
              for (int i = 0; i < NaturalProgression.Count; i++)
              {
                // Potential and motivation queues match NaturalProgression in length and start at
                // current values; potential changes are scheduled only when the player is 23 or
                // younger.
                PotentialProgression.Add(Potential);
                MotivationProgression.Add(Motivation);
              }

              //qualité futur en potentiel
              if (25 - curA >= 2)
                SetPotentialChange(endGrow, curA);


            }
          }
        }else if (Age < 25)
        {
          // No projected gain below 25 still plans zero-gain steps up to 25 so potential can
          // shift.
          for(int i = 0; i < 25 - Age; i++)
          {
            NaturalProgression.Add(0);
            PotentialProgression.Add(Potential);
            MotivationProgression.Add(Motivation);
          }
          SetPotentialChange(25, Age);
        }
      }
    }

    private void SetPotentialChange(int ageMax, int ageMin)
    {
      // The target level comes from MaxOverall; only potentials below Elite are adjusted.
      Potential stabPot = GetProtentialFromOverall(MaxOverall);

      if(Potential < Potential.Elite)
      {
        int delta = Potential - stabPot;
        if (delta != 0)
        {
          // Except for Plateau moving upward, potential steps one level toward the target every
          // progStep entries, down when current potential is above the target.
          if(ProgressionCurve != ProgressionCurve.Plateau || delta < 0)
          {
            int ageStep = ageMax - ageMin;
            // e.g. five years with a one-level gap gives a step of 5 / 2 = 2.
            int progStep = Math.Max(1, ageStep / (1 + Math.Abs(delta)));

            int nVal = delta > 0 ? -1 : 1;

            Potential newIndex = Potential;

            int curDecount = 0;
            for (int i = 0; i < NaturalProgression.Count; i++)
            {
              // Resetting to −1 makes each later change come one entry later than the first, e.g.
              // with a step of 2 the first change lands on entry 2.
              if (curDecount >= progStep)
              {
                newIndex += nVal;
                curDecount = -1;
              }
                
              PotentialProgression[i] = newIndex;
              curDecount++;
            }
            return;
          }
        }

        // Plateau with equal or higher potential gets a one-level lift from its smallest step
        // onward, with the final two entries restored; this needs more than two entries.
        if (ProgressionCurve == ProgressionCurve.Plateau && delta >= 0 && PotentialProgression.Count > 2)
        {
          for (int i = NaturalProgression.IndexOf(NaturalProgression.Min()); i < NaturalProgression.Count; i++)
            PotentialProgression[i] = Potential + 1;
          PotentialProgression[PotentialProgression.Count - 1] = Potential;
          PotentialProgression[PotentialProgression.Count - 2] = Potential;
        }
      }
    }

    //daily progression/regression
    public void Progression()
    {
      // Records the overall before any change for GetDeltaOverall and GetMaxOverall; at the end
      // AskingContract is cleared so the next ask reflects the new ratings.
      int ovr = Overall;
      PreviousOverall = ovr;
      OverallHistory.Add(ovr);
      //Le vieillissement
      if (Age >= 34)
      {
        // Aging cost by age band, e.g. 34–36: 20% lose 0, 40% lose 1 and 40% lose 2; from 40 a
        // loss of at least 1 is certain.
        int rand = League.Generator.Next(1, 101);
        int mod;

        if (Age <= 36)
        {
          if (rand <= 20)
            mod = 0;
          else if (rand <= 60)
            mod = 1;
          else
            mod = 2;
        }
        else if (Age <= 39)
        {
          if (rand <= 5)
            mod = 0;
          else if (rand <= 30)
            mod = 1;
          else if (rand <= 65)
            mod = 2;
          else
            mod = 3;
        }
        else
        {
          if (rand <= 5)
            mod = 1;
          else if (rand <= 40)
            mod = 2;
          else if (rand <= 65)
            mod = 3;
          else
            mod = 4;
        }

        // Goalies lose only OOffense; skaters lose the same amount in both ratings.
        if (Position == Position.G)
          OOffense -= (mod);
        else
        {
          OOffense -= (mod);
          ODefense -= (mod);
        }
      }
      //Deduire les points de motivation du lendemain
      if (Age >= 26)
      {
        // From 26, motivation becomes Exact unless it is Null.
        if (Motivation != Motivation.Null)
          Motivation = Motivation.Exact;

        // Skaters always recompute Augmentation from season stats.
        if (Position != Position.G)
          Augmentation = ProgressionAugmentation();
        else
        {
          // Goalies keep their previous Augmentation until they have 30 games for the current team
          // this season.
          if (YearStats != null && YearStats.GamePlayed >= 30)
            Augmentation = ProgressionAugmentation();
        }
          
      }
      //Progression et regression jeunes en stats
      if (Age <= 25 && Motivation != Motivation.Null)
        ProgressionNaturelle();

      //Reset du salaire requis
      AskingContract = null;
    }

    /// <summary>
    /// Pops one entry from each queue, applies progression points, and may let players 20 or
    /// younger grow.
    /// </summary>
    private void ProgressionNaturelle()
    {
      if (NaturalProgression != null && NaturalProgression.Count > 0)
      {
        int prog = NaturalProgression.First();
        NaturalProgression.RemoveAt(0);
        OOffense += prog;
        ODefense += prog;
      }

      if (PotentialProgression != null && PotentialProgression.Count > 0)
      {
        Potential = PotentialProgression[0];
        PotentialProgression.RemoveAt(0);
      }

      if (MotivationProgression != null && MotivationProgression.Count > 0)
      {
        Motivation = MotivationProgression[0];
        MotivationProgression.RemoveAt(0);
      }

      // At most one point per call, and only when the magnitude is strictly above the threshold,
      // e.g. 2500 gives +1 and leaves 1400.
      if (Math.Abs(ProgressionPoint) > ProgressionPointThreshold)
      {
        if (ProgressionPoint < 0)
        {
          OOffense--;
          ODefense--;
          ProgressionPoint += ProgressionPointThreshold;
        }
        else
        {
          OOffense++;
          ODefense++;
          ProgressionPoint -= ProgressionPointThreshold;
        }
      }

      // Height is stored as feet followed by inches, e.g. 511 is 5'11" and 62 is 6'2".
      if (Age <= 20)
      {
        String s = Height.ToString();
        int feet = Convert.ToInt32(s[0].ToString());
        int inch = Convert.ToInt32(s[1].ToString());
        if (s.Length > 2)
          inch = inch * 10 + Convert.ToInt32(s[2].ToString());

        // Players at five feet always grow an inch, those from 6'0" to 6'2" with a 3-in-10 chance;
        // each growth adds 10 pounds, and 5'11" rolls over to 6'0", stored as 60.
        if (feet == 5 || (feet == 6 && inch <= 2 && League.Generator.Next(0, 10) <= 2))
        {
          inch++;
          if (inch == 12)
          {
            inch = 0;
            feet++;
          }
          Weight += 10;
          Height = Convert.ToInt32(feet.ToString() + inch.ToString());
        }
      }
    }

    /// <summary>
    /// Compares season output with the Goodness level: better than expected gives +1 (+2 for a
    /// forward at the top rank), worse gives −1, otherwise 0.
    /// </summary>
    private int ProgressionAugmentation()
    {
      int dayCount = 0;
      int rank = 0;

      if (Position != Position.G)
      {
        float ptsP82 = 0f;
        // Skaters need 60 games this season; points are scaled to 82 games, e.g. 75 points in 70
        // games is about 87.9.
        if(ThisYearStats(LeagueId.Major) != null && ThisYearStats(LeagueId.Major).GamePlayed >= 60)
          ptsP82 = (float)ThisYearStats(LeagueId.Major).Point/((float)ThisYearStats(LeagueId.Major).GamePlayed) * 82;

        if (ptsP82 > 0)
        {
          if (Position != Position.D)
          {
            // Forward bands: 95+ rank 7, 70–95 rank 6, 50–70 rank 5, 30–50 rank 4, 15–30 rank 3,
            // above 0 rank 2, so 87.9 gives rank 6.
            int[] diff = { 95, 70, 50, 30, 15, 0 };

            if (ptsP82 >= diff[0])
              rank = 7;
            else if (ptsP82 < diff[0] && ptsP82 >= diff[1])
              rank = 6;
            else if (ptsP82 < diff[1] && ptsP82 >= diff[2])
              rank = 5;
            else if (ptsP82 < diff[2] && ptsP82 >= diff[3])
              rank = 4;
            else if (ptsP82 < diff[3] && ptsP82 >= diff[4])
              rank = 3;
            else if (ptsP82 < diff[4] && ptsP82 >= diff[5])
              rank = 2;
            else
              rank = 0;
          }
          else
          {
            int[] diff = { 70, 40, 25, 15, 10, 0 };

            if (ptsP82 >= diff[0])
              rank = 7;
            else if (ptsP82 < diff[0] && ptsP82 >= diff[1])
              rank = 6;
            else if (ptsP82 < diff[1] && ptsP82 >= diff[2])
              rank = 5;
            else if (ptsP82 < diff[2] && ptsP82 >= diff[3])
              rank = 4;
            else if (ptsP82 < diff[3] && ptsP82 >= diff[4])
              rank = 3;
            else if (ptsP82 < diff[4] && ptsP82 >= diff[5])
              rank = 2;
            else
              rank = 0;
          }

          // A skater with zero points keeps rank 0 and the result stays 0.
          if(Conv.ToInt(Goodness) - rank < 0)
          {
            dayCount = 1;
            if (rank == 7 && Position != Position.D)
              dayCount++;
          }
          else if (Conv.ToInt(Goodness) - rank > 0)
            dayCount = -1;
        }
      }
      else
      {
        if (ThisYearStats(LeagueId.Major) != null && ThisYearStats(LeagueId.Major).GamePlayed >= 30)
        {
          // Goalies need 30 games and are ranked by save percentage × 1000, e.g. .921 gives 921,
          // in the 918–925 band, rank 5.
          int[] diff = { 930, 925, 918, 910, 900, 800 };

          if (ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[0])
            rank = 7;
          else if (ThisYearStats(LeagueId.Major).SVS * 1000 < diff[0] && ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[1])
            rank = 6;
          else if (ThisYearStats(LeagueId.Major).SVS * 1000 < diff[1] && ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[2])
            rank = 5;
          else if (ThisYearStats(LeagueId.Major).SVS * 1000 < diff[2] && ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[3])
            rank = 4;
          else if (ThisYearStats(LeagueId.Major).SVS * 1000 < diff[3] && ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[4])
            rank = 3;
          else if (ThisYearStats(LeagueId.Major).SVS * 1000 < diff[4] && ThisYearStats(LeagueId.Major).SVS * 1000 >= diff[5])
            rank = 2;
          else
            rank = 0;


          if (Conv.ToInt(Goodness) - rank < 0)
            dayCount = 1;
          else if (Conv.ToInt(Goodness) - rank > 0)
            dayCount = -1;
        }
      }

      return dayCount;
    }

    /// <summary>
    /// Requires a player not auto generated, fewer than three trades this year, and a valid
    /// contract signed at least 30 days ago.
    /// </summary>
    public bool IsTradeable()
    {
      if (!AutoGenerated && YearlyTradeCount < 3 && HasValidContract() && (League.Today.Date - Contract.DaySigned).TotalDays >= 30)
        return true;
      return false;
    }

    /// <summary>
    /// Draws a face from the shared pool and removes it so later players cannot receive it; an
    /// empty pool leaves the face unchanged.
    /// </summary>
    public void GenerateFace()
    {
      if (League.AvailableFakeFacePack != null)
      {
        int index = League.Generator.Next(0, League.AvailableFakeFacePack.Count);
        if(index < League.AvailableFakeFacePack.Count)
        {
          FaceId = League.AvailableFakeFacePack[index];
          FacePath = "/Facepack/fakefacepack/" + FaceId;
          League.AvailableFakeFacePack.Remove(FaceId);
        }
      }
    }

    /// <summary>
    /// Suggests the reversed digits, one above and one below, e.g. 27 gives 72, 28 and 26; single
    /// digits get a leading zero, so 7 gives 70, 8 and 6.
    /// </summary>
    public List<int> GetCloseNumber()
    {
      List<int> result = new List<int>();
      if (FavoriteNumber == 0)
        return result;

      string numberString = FavoriteNumber.ToString();
      if (FavoriteNumber < 10)
        numberString = "0" + FavoriteNumber.ToString();

      // 10 skips the reversal; numbers with equal digits, such as 11, suggest themselves.
      if(numberString != "10")
      {
        numberString = numberString[1].ToString() + numberString[0].ToString();
        result.Add(Convert.ToInt16(numberString));
      }

      // Stays within 1 to 99.
      if (FavoriteNumber < 99)
        result.Add(FavoriteNumber + 1);
      if (FavoriteNumber > 1)
        result.Add(FavoriteNumber - 1);

      return result;
    }

    /// <summary>
    /// Hands numbering to the team's GenerateNumber; the team must be in League.TeamList.
    /// </summary>
    public void SetNumber()
    {
      League.TeamList.FirstOrDefault(x => x.ID == TeamID).GenerateNumber(false);
    }

    /// <summary>
    /// Retirement chance in percent: 30 up to 37, 35 at 38, 45 at 39, otherwise 25 before the later
    /// floors.
    /// </summary>
    public bool Retire()
    {
      float baseCount = 25;
      if (Age <= 37)
        baseCount = 30;
      if (Age == 38)
        baseCount = 35;
      if (Age == 39)
        baseCount = 45;
      // From 86 the chance shrinks 5% per point above 75, e.g. overall 88 keeps 35%; 95 or more
      // reaches 0.
      if (Overall >= 86)
        baseCount *= (1 - Math.Min(0.05f * (Overall - 75), 1));

      // Each remaining contract year beyond this one subtracts 10, or 20 with a bad contract, e.g.
      // age 38, overall 80, three-year deal: 35 − 20 = 15.
      int cDelta = HasValidContract() ? Contract.Lenght - 1 : 0;

      int badContractDecount = HasBadContract ? 20 : 10;
      baseCount -= badContractDecount * cDelta;

      // From 40 the chance is at least 60, players 37+ at 76 or less get 95, and 89+ at 37 or
      // younger never retire from the roll.
      if (Age >= 40)
        baseCount = Math.Max(60, baseCount);

      if (Age >= 37 && Overall <= 76)
        baseCount = 95;

      if (Overall >= 89 && Age <= 37)
        baseCount = 0;

      // A roll of 1 to 100 at or under the chance retires the player, so a negative chance cannot.
      bool does = League.Generator.Next(1, 101) <= baseCount;

      // UFA pool players also retire at 80 or less from 31, at any rating from 34, or at 65 or
      // less from 26.
      if (!does && Overall <= 80 && Age >= 31 && TeamID == League.UFA_TEAM_ID)
        does = true;
      else if(!does && Age >= 34 && TeamID == League.UFA_TEAM_ID)
        does = true;
      else if(!does && Overall <= 65 && Age >= 26 && TeamID == League.UFA_TEAM_ID)
        does = true;
      else
      {
        // Depth or Minor potential in the UFA pool, and any auto generated player, retire as well.
        if (!does && (Potential == Potential.Depth || Potential == Potential.Minor))
        {
          if (TeamID == League.UFA_TEAM_ID)
            does = true;
        }
         
        if (!does && AutoGenerated)
          does = true;
      }
      
      // Retirement records the age and removes captaincy and trade block entries; TeamID is not
      // changed here.
      if (does)
      {
        RetirementAge = Age;

        Team team = GetTeam();

        if(team != null)
        {
          ClearCaptain(team);
          team.TradeBlock.OnTheBlock.Remove(this);
          team.TradeBlock.Untradeable.Remove(this);
        }
      }

      return does;
    }

    /// <summary>
    /// Returns a Coach built from a retired star or null; the chance depends on peak overall and
    /// major-league regular-season games.
    /// </summary>
    public Object Reorientation()
    {
      List<Stats> sts = CareerStats.Where(x => x.Type == StatType.Season && x.League == LeagueId.Major).ToList();
      if (sts.Count == 0)
        return null;

      int gp = sts.Sum(x => x.GamePlayed);
      int maxOverall = GetMaxOverall();

      int chance = 0;

      // Only a peak of 86 or more counts: 90+ gives 30, otherwise games played decide, with lower
      // game thresholds for goalies.
      if (maxOverall >= 86)
      {
        if (Position == Position.G)
        {
          if (maxOverall >= 90)
            chance = 30;
          else if (gp >= 800)
            chance = 25;
          else if (gp >= 550)
            chance = 15;
          else if (gp >= 400)
            chance = 7;
        }
        else
        {
          if (maxOverall >= 90)
            chance = 30;
          else if (gp >= 1000)
            chance = 25;
          else if (gp >= 750)
            chance = 15;
          else if (gp >= 500)
            chance = 7;
        }
      }

      // Age 40 or more always gets a roll with 5 added; 37 or younger loses 5.
      if (chance > 0 || Age >= 40)
      {
        if (Age >= 40)
          chance += 5;
        else if (Age <= 37)
          chance -= 5;

        // The roll is 1 to 99.
        if (League.Generator.Next(1, 100) <= chance)
        {
          Coach c = new Coach(FirstName, LastName, Birthday, Country);
          c.FacePath = FacePath;
          c.FaceId = FaceId;

          // Rolls 0–5 (60%) give a major assistant of random goodness; others become minor head
          // coaches rated Amazing.
          int nRandRoll = League.Generator.Next(0, 10);
          CoachingRole role = CoachingRole.MinorHeadCoach;
          if (nRandRoll <= 5)
            role = CoachingRole.MajorAssistantCoach;

          CoachingGoodness goodness = CoachingGoodness.Amazing;
          if (role == CoachingRole.MajorAssistantCoach)
            goodness = (CoachingGoodness)League.Generator.Next(0, 3);

          c.GenerateCoach(role, goodness, (PlayStyle)League.Generator.Next(0, 3));
          c.PlayerId = ID;

          return c;
        }
      }

      return null;
    }

    /// <summary>
    /// Zero on injury reserve or with the cap disabled; auto generated roster players in the
    /// offseason are counted off-roster.
    /// </summary>
    public float GetDailyCapHit()
    {
      if (OnInjuryReserve != 0 || !League.GameConfig.SalaryCap)
        return 0;

      if (OnRoster && !(AutoGenerated && League.Today.Offseason))
        return GetOnRosterCapHit();
      return GetOffRosterCapHit();
    }

    /// <summary>
    /// The offseason charges a full season; in season only the days still to play.
    /// </summary>
    public int GetRemainingCapHit()
    {
      if (League.Today.Offseason)
        return Convert.ToInt32(GetOnRosterCapHit() * League.SeasonDays);
      return Convert.ToInt32(GetOnRosterCapHit() * (League.SeasonDays - League.SeasonDayId));
    }

    /// <summary>
    /// Prorates a given salary over the days left in the season.
    /// </summary>
    public int GetRemainingCapHit(int salary)
    {
      return Convert.ToInt32((salary / League.SeasonDays) * (League.SeasonDays - League.SeasonDayId));
    }

    /// <summary>
    /// Uses the cached ask, built first if needed.
    /// </summary>
    public int GetRemainingAskingCapHit()
    {
      GetAskContract();
      return Convert.ToInt32(AskingContract.DailyCapHit * (League.SeasonDays - League.SeasonDayId));
    }

    public float GetOnRosterCapHit()
    {
      if (!HasValidContract())
        return 0;

      return Contract.DailyCapHit;
    }

    /// <summary>
    /// Off the roster only salary above MinSalary + 375,000 counts per day, e.g. MinSalary 750,000
    /// and salary 2,000,000 leave 875,000 spread over the season.
    /// </summary>
    public float GetOffRosterCapHit()
    {
      if (!HasValidContract())
        return 0;

      if (Contract.Salary >= (League.MinSalary + 375000))
        return (Contract.Salary - (League.MinSalary + 375000)) / League.SeasonDays;
      return 0;
    }

    public List<Stats> GetStats(Team team, StatType type)
    {
      List<Stats> s = new List<Stats>();

      s.AddRange(CareerStats.Where(x => x.Team == team.ID && x.Type == type).ToList());

      return s;
    }

    /// <summary>
    /// The peak recorded overall, or the current one before any history exists.
    /// </summary>
    public int GetMaxOverall()
    {
      if (OverallHistory.Count == 0)
        return Overall;
      return OverallHistory.Max();
    }

    /// <summary>
    /// Imperial shows 511 as 5'11''; metric converts total inches, 71 × 2.54 = 180.3cm.
    /// </summary>
    public String GetHeight(bool imperial)
    {
      if (imperial)
        return Height.ToString()[0].ToString() + "'" + Height.ToString().Substring(1) + "''";
      return (GetHeightMetric() * 2.54f).ToString("0.0") + "cm";
    }

    /// <summary>
    /// First digit is feet, the rest inches, e.g. 511 gives 5 × 12 + 11 = 71.
    /// </summary>
    public int GetHeightMetric()
    {
      return Convert.ToInt32(Height.ToString()[0].ToString()) * 12 +
                    Convert.ToInt32(Height.ToString().Substring(1));
    }

    public String GetWeight(bool imperial)
    {
      if (imperial)
        return Weight.ToString() + "lbs";
      return GetWeightMetric().ToString("0.0") + "kg";
    }

    public float GetWeightMetric()
    {
      return 0.453592f * Weight;
    }

    /// <summary>
    /// Resets to 0 each captaincy slot this player holds on the team.
    /// </summary>
    public void ClearCaptain(Team team)
    {
      if (team != null)
      {
        if (IsCaptain(team))
          team.Captain = 0;
        if (IsAlternateOne(team))
          team.AlternateOne = 0;
        if (IsAlternateTwo(team))
          team.AlternateTwo = 0;
      }
    }
    /// <summary>
    /// Shifts every entry in place and clamps to 0–99, returning the same array.
    /// </summary>
    private int[] SlideriseArray(int[] array, int slider)
    {
      for (int i = 0; i < array.Length; i++)
      {
        array[i] = Math.Min(99, Math.Max(0, array[i] + slider));
      }
      return array;
    }

    /// <summary>
    /// Needs a one-year contract without an extension, a player not auto generated, and not a
    /// qualified RFA.
    /// </summary>
    public bool MidYearExtensionEligible()
    {
      if (!AutoGenerated && !(RFA && IsQA()) && Contract != null && Contract.Lenght == 1 && Contract.Extension == null)
        return true;
      return false;
    }

    /// <summary>
    /// Defensemen get the hand prefix, e.g. "LD".
    /// </summary>
    public String GetPositionString()
    {
      if (Position == Position.D)
        return Handed.ToString() + Position.ToString();
      return Position.ToString();
    }

    /// <summary>
    /// A positive rookie face id takes precedence over the player id.
    /// </summary>
    public int GetFaceId()
    {
      if (RookieFaceId > 0)
        return RookieFaceId;
      return ID;
    }
  }
}
