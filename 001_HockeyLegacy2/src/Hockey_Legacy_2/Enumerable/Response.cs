/*
 * Outcome codes for requested moves. Ok is 0, which is also the value of any unset Response, and
 * the other thirty values name roster-size, salary cap, contract, trade and availability
 * conditions. Values follow declared order, so adding at the end keeps existing numbers, while
 * inserting shifts them.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Response
    {
        Ok,
        MoreThan14Forward,
        MoreThan7Defense,
        LessThan6Defense,
        LessThan12Forward,
        MoreThan21Skaters,
        LessThan18Skaters,
        OverSalaryCap,
        LessThan2Goalies,
        MoreThan2Goalies,
        OverGoalieLimit,
        OverContractLimit,
        UnderContractLimit,
        TradeNoItem,
        PlayerUnderContract,
        ContractAlreadyOffered,
        NotEnoughCapSpace,
        ContractRfaAfterDecember,
        ContractOfferSheeted,
        ContractBoughtOut,
        ScoutMaxContract,
        TooManyForwards,
        TooManyDefensemens,
        TooManyGoalies,
        OnTournament,
        OnInjuryReserve,
        CoachMaxContract,
        NextYearOverCap,
        HaveOfferSheet,
        Invalid,
        RFADeadlinePassed
    }
}
