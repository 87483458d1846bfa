/*
 * Two data grid weight settings: Thin and Fat.
 */
namespace LANTALIO.Enumerable
{
    public enum DataGridWeight
    {
        Thin,
        Fat
    }
}
