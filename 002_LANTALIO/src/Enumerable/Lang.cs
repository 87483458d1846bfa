/*
 * Interface languages; UserConfig stores them with ToString and reads any text other than "Fr" as
 * En.
 */
namespace LANTALIO.Enumerable
{
    public enum Lang
    {
        Fr,
        En
    }
}
