/*
 * Three image size choices: small, medium and large.
 */
namespace LANTALIO.Enumerable
{
    public enum ImageSize
    {
        Small,
        Medium,
        Large
    }
}
