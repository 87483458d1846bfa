/*
 * Kinds of value a list can be ordered by, from numbers and text to salary, percentages, records
 * and size.
 */
namespace LANTALIO.Enumerable
{
    public enum Order
    {
        Number,
        ShortName,
        Text,
        Salary,
        Potential,
        SalaryYear,
        DraftTier,
        Motivation,
        PlusMinus,
        TimeOnIce,
        Float,
        Letter,
        Percent,
        TeamStatus,
        Record,
        Size
    }
}
