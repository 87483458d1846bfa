/*
 * Names five team states, valued from Rebuilding (0) up to Elite (4).
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum Status
    {
        Rebuilding, Retooling, Pretender, Contender, Elite
    }
}
