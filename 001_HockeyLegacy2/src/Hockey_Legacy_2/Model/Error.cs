/*
 * Static hooks for salary, contract-length, roster and goalie limit violations, plus a general
 * message entry point; every method returns at once without any effect.
 */
using Hockey_Legacy_2;

namespace Hockey_Legacy_2.Model
{
    public static class Error
    {
        #region salary
        public static void RetainOver50()
        {
            return;
        }

        public static void SalaryOverLimit()
        { return; }

        /// <summary>
        /// The amount passed in is ignored.
        /// </summary>
        public static void SalaryUnderLimit(int s)
        { return; }

        public static void SalaryOver2WayLimit()
        { return; }
        public static void YearOverMax()
        { return; }

        #endregion salary
        #region roster
        public static void RosterOverLimit()
        { return; }
        public static void RosterUnderLimit()
        { return; }

        public static void GoalieOverLimit()
        { return; }

        public static void GoalieUnderLimit()
        { return; }

        public static void NoMouvementSet()
        { return; }

        public static void FowardUnderMin()
        { return; }

        public static void DefenseUnderMin()
        { return; }

        #endregion roster
        /// <summary>
        /// The text passed in is ignored, and nothing is shown or stored.
        /// </summary>
        public static void New(string s)
        { return; }
    }
}
