/*
 * Declares the enumerations shared by the hockey model. None of them assigns explicit values, so
 * each member's underlying integer is its zero-based position in the list. Inserting or reordering
 * members therefore changes the number of every later member, which matters wherever a value is
 * cast to or from int or stored as a number. The only use shown here is StandingType, which
 * selects the ranking layout in League.Standings.
 */
using System.Linq;

namespace Hockey_Legacy_2.Enumerable
{
    /// <summary>
    /// Center is 0 and RightDefense is 4, and default(SkaterPosition) is Center.
    /// </summary>
    public enum SkaterPosition
    {
        Center,
        Leftwing,
        RightWing,
        LeftDefense,
        RightDefense
    }

    /// <summary>
    /// None is declared last, so it equals 15 and default(Award) is MVP rather than None; code that
    /// needs "no award" must set None explicitly.
    /// </summary>
    public enum Award
    {
        MVP,
        GoalieOfTheYear,
        RookieOfTheYear,
        PointsLeader,
        AssistLeader,
        GoalLeader,
        PlusMinusLeader,
        SavePercentageLeader,
        GoalsAgainstLeader,
        WinLeader,
        CoachOfTheYear,
        Team,
        Second,
        Third,
        Fourth,
        None
    }
    public enum FootVar
    {
        Right,
        Left,
        RFootFactor,
        LFootFactor
    }
    public enum PenaltyPosition
    {
        LD,
        RD,
        LW,
        RW,
        C
    }
    public enum LineType
    {
        EVEN,
        PP,
        PK,
        PNP,
        SPNP
    }
    public enum TradeBlockStatus
    {
        Nothing,
        HaveBlock,
        LookingToBuy,
        Contending
    }
    public enum HitType
    {
        Hit, Block, TakeAway, Giveaway
    }
    /// <summary>
    /// Members run from Check at 0 through ShadowRank2 at 25. Splitting the list across two source
    /// lines does not affect the numbering.
    /// </summary>
    public enum PlayerAttr
    {
        Check,ZoneCoverage,PokeCheck,PassAccuracy,FaceOffCircle,Agility,Speed,FaceOffStrengh,Handling,Receiving,Endurance,NonScoring,ScoringStat,ExecutionStat,Shooting,Skating,
        Physical,Goaltending,Passing,Focus,Techniques,Decision,Hands,Freeze,ShadowRank1,ShadowRank2
    }

    public enum Site
    {
        Head, Neck, Torso,RArmS,RArmD,RHand,LArmS,LArmD,LHand,Back
    }

    /// <summary>
    /// This type shares its name with the PlayerAttr.Speed member; they are unrelated values of
    /// different types.
    /// </summary>
    public enum Speed
    {
        Slow,
        Normal,
        Fast
    }
    /// <summary>
    /// The LD, RD, LW, RW and Center members here are Result values only. They carry other numbers
    /// than the same-named members of PlayerZone or PenaltyPosition; for example, Result.LD is 28
    /// while PlayerZone.LD is 1.
    /// </summary>
    public enum Result
    {
        GoalDirect,
        GoalRebond,
        From,
        FromRBK,
        RBKToFrom,
        RBKToLD,
        RBKToCntr,
        RBKToRD,
        To,
        ToRBK,
        RBKToTo,
        RBKToLW,
        RBKToRW,
        Total,
        Backdoor,
        BackdoorRebond,
        OnBack,
        BBK_To,
        BBK_From,
        BBK_ToLC,
        BBK_ToRC,
        BBK_ToLF,
        BBK_ToRF,
        BBK_FromLC,
        BBK_FromRC,
        BBK_FromLF,
        BBK_FromRF,
        Other,
        LD, RD, LW, RW,
        LC, Center, RC, RF, LF,BIDTO, BIDFROM
    }
    public enum Zone
    {
        Defensive,
        Neutral,
        Offensive
    }
    public enum PlayerZone
    {
        CLD,
        LD,
        RD,
        CRD,
        CLW,
        LW,
        RW,
        CRW,
        CLC,
        LC,
        Center,
        RC,
        CRC,
        CLF,
        LF,
        RF,
        CRF
    }

    public enum TPEType
    {
        Forward,
        Defense,
        Goalie,
        Rookie
    }

    public enum PlayerZ
    {
        NutralCLD,
        DefensiveLD,
        NutralLD,
        DefensiveRD,
        NutralRD,
        NutralCRD,
        NutralCLW,
        NeutralLW,
        OffensiveLW,
        OffensiveRW,
        NeutralRW,
        NeutralCRW,
        NutralCLC,
        DefensiveLC,
        NutralLC,
        DefensiveCntr,
        NutralCntr,
        DefensiveRC,
        NutralRC,
        NutralCRC,
        NutralCLF,
        OffensiveLF,
        NeutralLF,
        OffensiveRF,
        NeutralRF,
        NutralCRF
    }

    /// <summary>
    /// NULL sits at position 6, so default(BackOn) is LWONF, not NULL.
    /// </summary>
    public enum BackOn
    {
        LWONF,
        RWONN,
        RDONN,
        RWONF,
        LDONF,
        RWONN2,
        NULL,
        LWONN2,
        LDONN2,
        LWONN,
        CTRONN,
        LDONN,
        RDONF,
        LWON,
        RWON,
        RWON2,
        CTRON,
        RDON
    }

    /// <summary>
    /// NULL is 3 here, so default(ZonePO) is ONF.
    /// </summary>
    public enum ZonePO
    {
        ONF,
        LCONN,
        RCONA,
        NULL,
        LCONF,
        RFONN,
        RFONF,
        RCONF,
        LCONN2,
        RCONN,
        RFONA,
        LFONA,
        LCONN3,
        LFONN,
        RCONN2

    }

    public enum ZoneOn
    {
        LDONF,
        LDONN,
        CntrONF,
        RDONF,
        RDONN,
        RDON,
        LWON,
        RWON,
        CntrON,
        RDON2,
        CntrONN,
        LDON,
        LWONF,
        LWONN,
        RWONN,
        RWONF,
    }
    /// <summary>
    /// League, Division and Wildcard each select one branch of League.Standings. Any other integer
    /// cast to this type matches none of them and yields an empty list.
    /// </summary>
    public enum StandingType
    {
        League,
        Division,
        Wildcard
    }
    public enum TeamAttr
    {
        OUTS, BAKE, CYC, SCR, NETD, NETP, STAND, P_POINT, PIN, SHORT, SLOT, LOIT, REBND, DEFENS, NRLD, WD,AGGR,CONTROLLED,COUNTER,FORECHECK,GAPC,GAPO,GAPN,HITS,NEUTR
    }

    public enum LegacyGameLog
    {
        Division1,
        Division2,
        Division3,
        Division4,
        Major,
        Minor
    }
    public enum PuckDistance
    {
        VeryFar,
        JustAFew,
        Far,
        Close
    }
}
