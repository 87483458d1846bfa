/*
 * Operating systems the app distinguishes: iOS, Android, UWP and macOS.
 */
namespace LANTALIO.Enumerable
{
    public enum Platform
    {
        iOS,
        Android,
        UWP,
        MacOS
    }
}
