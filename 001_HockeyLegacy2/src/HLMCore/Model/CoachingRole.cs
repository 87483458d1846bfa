/*
 * Names three coaching posts at the major and minor levels; MajorHeadCoach is 0, so an unset field
 * reads as it.
 */
namespace HLMCore.Model
{
    public enum CoachingRole
    {
        MajorHeadCoach,
        MajorAssistantCoach,
        MinorHeadCoach
    }
}
