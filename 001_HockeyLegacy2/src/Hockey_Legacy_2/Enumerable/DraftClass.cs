/*
 * Names twelve draft bands: the five TOP groups first (0 to 4), then rounds R1 to R7.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum DraftClass
    {
        TOP1, TOP3, TOP5, TOP10, TOP20, R1, R2, R3, R4, R5, R6, R7
    }
}
