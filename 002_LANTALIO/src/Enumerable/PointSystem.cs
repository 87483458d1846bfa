namespace LANTALIO.Enumerable
{
    /// <summary>
    /// Values stored in Config.PointSystem. The core scores 0 as 2-1-0 (win, OT loss, loss) and any
    /// other value as 3-2-1-0 (regulation win, OT win, OT loss, loss).
    /// </summary>
    public enum PointSystem
    {
        TwoOne = 0,
        ThreeTwoOne = 3
    }
}
