namespace LANTALIO.Enumerable
{
    /// <summary>
    /// Sections of the settings page, in the order of their rows (the index GetSettingAction gets).
    /// </summary>
    public enum Setting
    {
        General,
        Performance,
        Roster,
        Notifications,
        Trade,
        FreeAgents,
        Injuries,
        Developer
    }
}
