/*
 * Tags an email as general, or as a trade or signing at the major or minor level.
 */
namespace HLMCore.Model
{
    public enum EmailType
    {
        General, MajorTrade, MinorTrade, MinorSigning, MajorSigning
    }
}
