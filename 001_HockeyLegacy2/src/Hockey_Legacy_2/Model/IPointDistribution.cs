/*
 * A single Calculate call with no arguments; returning void, it can only report results through
 * side effects.
 */
namespace Hockey_Legacy_2.Model
{
    public interface IPointDistribution
    {
        void Calculate();
    }
}
