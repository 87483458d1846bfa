/*
 * Device size classes, from small phones through tablets to desktop.
 */
namespace LANTALIO.Enumerable
{
    public enum Device
    {
        SmallPhone,
        LargePhone,
        SmallTablet,
        LargeTablet,
        Desktop
    }
}
