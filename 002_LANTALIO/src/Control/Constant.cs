namespace LANTALIO.Control
{
    /// <summary>
    /// Shared constants. The staff pages are also the indexes of the staff page's bottom tabs.
    /// </summary>
    public static class Constant
    {
        public const int StaffCoaches = 0;
        public const int StaffScouts = 1;
        public const int StaffFinance = 2;
    }
}
