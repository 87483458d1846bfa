/*
 * Names roster slots a team may need or have in surplus, grouped into forwards, defense and
 * goalies, with Null (16) last; Top9Center is 7, after Top9Winger at 6.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum NeedSurplus
    {
        FirstLineCenter,
        SecondLineCenter,
        Top6Center,

        FirstLineWinger,
        SecondLineWinger,
        Top6Winger,
        Top9Winger,

        Top9Center,
        FourthLine,

        FirstPair,
        SecondPair,
        Top4Defense,
        ThirdPair,
        Depth,

        StartingGoalie,
        BackupGoalie,

        Null
    }
}
