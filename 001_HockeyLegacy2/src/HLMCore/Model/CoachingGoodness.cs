/*
 * Names three coach quality levels, Amazing, Good and Average, valued 0 to 2 in that order.
 */
namespace HLMCore.Model
{
    public enum CoachingGoodness
    {
        Amazing, Good, Average
    }
}
