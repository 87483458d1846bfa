/*
 * Light or dark appearance, as reported by IHLM's operating system theme methods.
 */
namespace LANTALIO.Enumerable
{
    public enum VisualTheme
    {
        Light,
        Dark
    }
}
