/*
 * Where a bitmap sits along an axis: start, center or end.
 */
namespace LANTALIO.Control
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }
}
