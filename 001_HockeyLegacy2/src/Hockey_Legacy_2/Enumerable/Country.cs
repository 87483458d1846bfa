/*
 * Lists twenty-one three-letter country codes, valued 0 to 20 in declared order; CAN is 0, so any
 * unset Country field reads as CAN.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Country
    {
        CAN,
        USA,
        RUS,
        FIN,
        SWE,
        CZE,
        SVK,
        DNK,
        CHE,
        AUT,
        SVN,
        DEU,
        NOR,
        FRA,
        LVA,
        NLD,
        EST,
        GBR,
        KAZ,
        ITA,
        WRD
    }
}
