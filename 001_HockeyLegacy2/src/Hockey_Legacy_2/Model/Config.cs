using System;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    /// <summary>
    /// This class contains player config
    /// </summary>
    [Serializable()]
    public class Config
    {
        //Game settings
        /// <summary>
        /// Sets the difficulty of the ai
        /// </summary>
        public float TradeDifficulty { get; set; }
        /// <summary>
        /// Enables the auto save
        /// </summary>
        public bool AutoSave { get; set; }
        /// <summary>
        /// Determines how often the game is saved automatically
        /// </summary>
        public int AutoSaveFrequency { get; set; } = 1;

        /// <summary>
        /// Property initializers run before the constructor body, so this default only holds for
        /// instances built without the main constructor. That constructor always overwrites it from
        /// its salaryCap argument. When false, Contract.GetContractValue always returns the neutral
        /// rating 2.
        /// </summary>
        public bool SalaryCap { get; set; } = true;
        /// <summary>
        /// Sets the day time in seconds
        /// </summary>
        public int DayTime { get; set; }
        /// <summary>
        /// Enables the notification
        /// </summary>
        public bool Notification { get; set; }
        /// <summary>
        /// Enables the trade alert
        /// </summary>
        public bool TradeAlert { get; set; }
        /// <summary>
        /// Enables the auto sign own free agen
        /// </summary>
        public bool AutoSignOwnFreeAgent { get; set; }
        /// <summary>
        /// Enables the auto sign every free agen
        /// </summary>
        public bool AutoSignFreeAgent { get; set; }
        /// <summary>
        /// Enables the auto sign coaches
        /// </summary>
        public bool AutoSignCoaches { get; set; }

        /// <summary>
        /// Determines the amount of rookies the game will generate.
        /// Default value is 3.
        /// </summary>
        public int RookieGenerationFactor { get; set; }
        /// <summary>
        /// Enables the fulled calendar
        /// </summary>
        public bool FullCalendar { get; set; }
        /// <summary>
        /// Did the user click ok to the full calendar message?
        /// </summary>
        public bool SeenFullCalendar { get; set; }
        /// <summary>
        /// Indicates that the update news has being seen
        /// </summary>
        public string SeenUpdate { get; set; }

        /// <summary>
        /// Determines if the team abbreviations are
        /// active or not.
        /// </summary>
        public bool Abbreviation { get; set; }

        /// <summary>
        /// Enables the injury
        /// </summary>
        public bool Injury { get; set; }

        /// <summary>
        /// Determines which difficulty will make an injury
        /// occur in this game session
        /// </summary>
        public int InjuryFrequency { get; set; }

        /// <summary>
        /// Determines if News will show up or not.
        /// </summary>
        public bool EnableNews { get; set; }
        /// <summary>
        /// Determines if NHL News on the menu will show up or not.
        /// </summary>
        public bool EnableStats { get; set; }
        /// <summary>
        /// Determines if custom players will log in or not.
        /// </summary>
        public bool CustomPlayer { get; set; }

        /// <summary>
        /// Determines if the player list will collapse events to a single
        /// event every time or if each event will have its own line
        /// </summary>
        public bool DetailedList { get; set; }

        /// <summary>
        /// Determines if the player edits are saved between seasons.
        /// </summary>
        public bool EditedPlayers { get; set; }

        /// <summary>
        /// Determines if the trade value will be shown to the user.
        /// </summary>
        public bool HideTradeValue { get; set; }

        /// <summary>
        /// Determines if the ai will trade or not.
        /// </summary>
        public bool AutoAITradeDisabled { get; set; }

        /// <summary>
        /// Determines if the injury notification will be shown in the inbox or not.
        /// </summary>
        public bool InjuryNotification { get; set; }
        /// <summary>
        /// Determines if the recovery notification will be shown in the inbox or not.
        /// </summary>
        public bool RecoveryNotification { get; set; }
        /// <summary>
        /// Determines if the main injury notification is shown or not.
        /// </summary>
        public bool MinorInjuryNotification { get; set; } = true;
        /// <summary>
        /// Determines if the ending contract notification will be shown in the inbox or not.
        /// </summary>
        public bool ContractNotification { get; set; }
        /// <summary>
        /// Determines if the game will give procedurally generated names or not.
        /// </summary>
        public bool GeneratedNames { get; set; }

        /// <summary>
        /// Determines if the game prohibits trades on non-trade deadline or not.
        /// </summary>
        public bool ForceTrade { get; set; }

        /// <summary>
        /// Determines if the player will sign with the user or free agent period
        /// </summary>
        public bool ForceSign { get; set; }

        /// <summary>
        /// Determines the prospect progression rate
        /// 0 = No Progression
        /// 1 = Slow Progression
        /// 2 = Medium Progression
        /// 3 = Fast Progression
        /// 4 = Realistic Progression (Suggested)
        /// </summary>
        public int ProspectProgression { get; set; }

        /// <summary>
        /// Determines if minor league are active or not.
        /// </summary>
        public bool MinorLeague { get; set; }
        /// <summary>
        /// Determines if the salary cap is changes every year or not.
        /// </summary>
        public bool StaticSalaryCap { get; set; }

        /// <summary>
        /// Determines the years that the retired players are keept.
        /// </summary>
        public int KeepRetired { get; set; }

        /// <summary>
        /// Determines the custom manager name.
        /// </summary>
        public string ManagerName { get; set; }

        /// <summary>
        /// Determines if the lineup is updated after a 2-way trade.
        /// </summary>
        public bool UpdateLineupOnTrade { get; set; }
        /// <summary>
        /// Determines if the lineup is updated after a free agent signing.
        /// </summary>
        public bool UpdateLineupOnSigning { get; set; }

        /// <summary>
        /// Determines the point system active.
        /// 0 = No point 
        /// 1 = Old
        /// 2 = Inbetween
        /// 3 = New
        /// </summary>
        public int PointSystem { get; set; }

        /// <summary>
        /// Determines if the game is going to sign the free agent scout automatically.
        /// </summary>
        public bool AutoSignScout { get; set; }

        /// <summary>
        /// Determines if the game will play sounds.
        /// </summary>
        public bool Sounds { get; set; }

        /// <summary>
        /// Determines if the game care about the staff cap.
        /// </summary>
        public bool StaffCapDisabled { get; set; }

        /// <summary>
        /// Determines the difficulty of the playoffs.
        /// </summary>
        public float PlayoffsDifficulty { get; set; }
        /// <summary>
        /// Determines if the user can only draft Canadian and American even during overseas periods.
        /// Default value is false.
        /// </summary>
        public bool OverseasPlayer { get; set; }
        /// <summary>
        /// Determines if player will be called up if contracted player from
        /// the main roster gets injured.
        /// </summary>
        public bool CallUpOnInjury { get; set; }

        /// <summary>
        /// Determines if the user is asked for a confirm message before accepting the trade or not
        /// </summary>
        public bool ConfirmTrade { get; set; }

        /// <summary>
        /// Set from the penaltyFrequency argument, which defaults to 1. The copy constructor copies
        /// it across.
        /// </summary>
        public int PenaltyFrequency { get; set; }

        /// <summary>
        /// Determines the salary demand for each player in the history
        /// </summary>
        public int SalaryDemand { get; set; }

        /// <summary>
        /// Determines if the game will trade with itself or player must start the trade.
        /// </summary>
        public bool AutoTrade { get; set; }

        /// <summary>
        /// Determines if the seasons starts in september or october
        /// </summary>
        public bool StartInSeptember { get; set; }

        /// <summary>
        /// Initializes a new configuration for the game, the class
        /// it is used to create a new
        /// </summary>
        /// <param name="autoSave"></param>
        /// <param name="dayTime"></param>
        /// <param name="notification"></param>
        /// <param name="tradeAlert"></param>
        public Config(float tradeDifficulty, bool autoSave, int dayTime, bool notification, 
            bool tradeAlert,bool autoSignOwnFreeAgent, bool autoSignFreeAgent, bool abbreviation,
            bool injury, int injuryFrequency, bool enableNews, bool enableStats, bool customPlayers,
            bool editedPlayers, bool hideTradeValue, bool injuryNotification, bool recoveryNotification,
            bool contractNotification, int scoring, bool forceTrade, bool generatedNames, bool championNotification,
            bool forceSign, float salaryIncrease, bool detailedList, bool minorLeague, 
            int rookieGenerationFactor = 3, bool salaryCap = true, bool minorInjuryNotification = false,
            int prospectProgression = 0, bool autoSignCoaches = false, bool imperialSystem = true, bool staticSalaryCap = false,
            int keepRetired = 10, string managerName = "My Name", bool updateLineupOnTrade = true, int pointSystem = 0,
            bool sounds = false, bool autoSignScout = false, bool staffCapDisabled = false, bool updateLineupOnSignin = true, float playoffsDifficulty = 1f
            ,bool overseasPlayer = true, bool confirmTrade = true, int penaltyFrequency = 1, 
            bool callUpOnInjury = true, int salaryDemand = 1, bool autotrade= false, bool startInSeptember = true)
        {
            // Every value passed in is stored as given. Nothing is range-checked here, so callers
            // must keep values such as ProspectProgression (0-4) and PointSystem (0-3) within
            // their documented sets.
            TradeDifficulty = tradeDifficulty;
            AutoSave = autoSave;
            DayTime = dayTime;
            Notification = notification;
            TradeAlert = tradeAlert;
            AutoSignFreeAgent = autoSignFreeAgent;
            AutoSignOwnFreeAgent = autoSignOwnFreeAgent;
            Abbreviation = abbreviation;
            Injury = injury;
            InjuryFrequency = injuryFrequency;
            EnableNews = enableNews;
            EnableStats = enableStats;
            CustomPlayer = customPlayers;
            EditedPlayers = editedPlayers;
            HideTradeValue = hideTradeValue;
            InjuryNotification = injuryNotification;
            RecoveryNotification = recoveryNotification;
            ContractNotification = contractNotification;
            GeneratedNames = generatedNames;
            // Scoring has an initializer of 2 further down. That initializer runs before this
            // body, so the scoring argument always replaces it.
            Scoring = scoring;
            
            // The optional parameter defaults to 3, matching the documented default for rookie
            // generation.
            RookieGenerationFactor = rookieGenerationFactor;
            ForceTrade = forceTrade;
            ForceSign = forceSign;
            // A fresh configuration always starts with AI trading enabled. The constructor takes
            // no argument for this flag.
            AutoAITradeDisabled = false;
            // ChampionNotification's initializer of true is overwritten here by the required
            // championNotification argument.
            ChampionNotification = championNotification;
            SalaryIncrease = salaryIncrease;
            // A new configuration always starts with the marker "0". It is never left null, so
            // code comparing it needs no null check.
            SeenUpdate = "0";
            // The property initializer is true, but the parameter defaults to false. A config
            // built here without this argument therefore ends up false.
            MinorInjuryNotification = minorInjuryNotification;
            MinorLeague = minorLeague;
            
            DetailedList = detailedList;
            // The default of 0 means "No Progression" unless the caller passes another rate.
            ProspectProgression = prospectProgression;
            SalaryCap = salaryCap;
            AutoSignCoaches = autoSignCoaches;
            // Defaults to true through both the initializer and the optional parameter.
            ImperialSystem = imperialSystem;
            StaticSalaryCap = staticSalaryCap;
            KeepRetired = keepRetired;
            ManagerName = managerName;
            // The default of 0 selects "No point" in the documented point systems.
            PointSystem = pointSystem;
            UpdateLineupOnTrade = updateLineupOnTrade;
            Sounds = sounds;
            AutoSignScout = autoSignScout;
            StaffCapDisabled = staffCapDisabled;
            UpdateLineupOnSigning = updateLineupOnSignin;
            PlayoffsDifficulty = playoffsDifficulty;
            OverseasPlayer = overseasPlayer;
            ConfirmTrade = confirmTrade;
            PenaltyFrequency = penaltyFrequency;
            CallUpOnInjury = callUpOnInjury;
            SalaryDemand = salaryDemand;
            AutoTrade = autotrade;
            StartInSeptember = startInSeptember;
        }

        /// <summary>
        /// Copy the configuration
        /// </summary>
        /// <param name="config"></param>
        public Config(Config config)
        {
            // Field-by-field copy. Every property added to this class must also be added here, or
            // copies will silently fall back to initializer or type defaults. String properties
            // share the same instances, which is harmless because strings are immutable.
            TradeDifficulty = config.TradeDifficulty;
            AutoSave = config.AutoSave;
            AutoSaveFrequency = config.AutoSaveFrequency;
            DayTime = config.DayTime;
            Notification = config.Notification;
            TradeAlert = config.TradeAlert;
            AutoSignFreeAgent = config.AutoSignFreeAgent;
            AutoSignOwnFreeAgent = config.AutoSignOwnFreeAgent;
            Abbreviation = config.Abbreviation;
            Injury = config.Injury;
            InjuryFrequency = config.InjuryFrequency;
            EnableNews = config.EnableNews;
            EnableStats = config.EnableStats;
            CustomPlayer = config.CustomPlayer;
            EditedPlayers = config.EditedPlayers;
            HideTradeValue = config.HideTradeValue;
            InjuryNotification = config.InjuryNotification;
            RecoveryNotification = config.RecoveryNotification;
            ContractNotification = config.ContractNotification;
            GeneratedNames = config.GeneratedNames;
            ChampionNotification = config.ChampionNotification;
            ForceSign = config.ForceSign;
            ForceTrade = config.ForceTrade;
            
            SalaryIncrease = config.SalaryIncrease;
            // Copied as-is, so an edited config keeps the source's update marker and does not
            // reset it to "0" as the main constructor does.
            SeenUpdate = config.SeenUpdate;
            DetailedList = config.DetailedList;
            Scoring = config.Scoring;
            MinorLeague = config.MinorLeague;
            RookieGenerationFactor = config.RookieGenerationFactor;
            SalaryCap = config.SalaryCap;
            MinorInjuryNotification = config.MinorInjuryNotification;
            ProspectProgression = config.ProspectProgression;
            AutoSignCoaches = config.AutoSignCoaches;
            ImperialSystem = config.ImperialSystem;
            StaticSalaryCap = config.StaticSalaryCap;
            KeepRetired = config.KeepRetired;
            // Unlike the main constructor, which forces this flag false, the copy keeps the
            // source's value.
            AutoAITradeDisabled = config.AutoAITradeDisabled;
            ManagerName = config.ManagerName;
            UpdateLineupOnTrade = config.UpdateLineupOnTrade;
            PointSystem = config.PointSystem;
            Sounds = config.Sounds;
            AutoSignScout = config.AutoSignScout;
            StaffCapDisabled = config.StaffCapDisabled;
            UpdateLineupOnSigning = config.UpdateLineupOnSigning;
            PlayoffsDifficulty = config.PlayoffsDifficulty;
            OverseasPlayer = config.OverseasPlayer;
            ConfirmTrade = config.ConfirmTrade;
            PenaltyFrequency = config.PenaltyFrequency;
            CallUpOnInjury = config.CallUpOnInjury;
            SalaryDemand = config.SalaryDemand;
            AutoTrade = config.AutoTrade;
            StartInSeptember = config.StartInSeptember;
            FullCalendar = config.FullCalendar;
            SeenFullCalendar = config.SeenFullCalendar;
        }

        //Notification

        /// <summary>
        /// Determines if the main championship notification is shown or not.
        /// </summary>
        public bool ChampionNotification { get; set; } = true;
        /// <summary>
        /// Determines the scoring of the game
        /// </summary>
        public int Scoring { get; set; } = 2;

        /// <summary>
        /// Determines the salary increas per season
        /// </summary>
        public float SalaryIncrease { get; set; } = 1;

        /// <summary>
        /// Determines the imperial system
        /// </summary>
        public bool ImperialSystem { get; set; } = true;

    }
}
