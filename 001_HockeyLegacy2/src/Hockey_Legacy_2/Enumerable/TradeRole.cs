/*
 * Integer weights for trade roles, kept as constants rather than an enum. Starter and Third are
 * both 2, and Backup and Fourth are both 1, so the two groups cannot be told apart by value.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public class TradeRole
    {
        public const int Starter = 2;
        public const int Backup = 1;

        public const int First = 4;
        public const int Second = 3;
        public const int Third = 2;
        public const int Fourth = 1;
        public const int Five = 0;
    }
}
