/*
 * Stretch modes for drawing a bitmap; AspectFit and AspectFill share the values of Uniform and
 * UniformToFill.
 */
namespace LANTALIO.Control
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        AspectFit = Uniform,
        AspectFill = UniformToFill
    }
}
