/*
 * Lists thirty injury kinds, valued 0 to 29 in declared order. LowerBody is 0 and so the default;
 * the list mixes body parts with Illness and Flu and follows no grouping.
 */
namespace Hockey_Legacy_2.Enumerable
{
    public enum InjuryType
    {
        LowerBody,
        UpperBody,
        Back,
        Concussion,
        Knee,
        Shoulder,
        Ankle,
        Illness,
        Hand,
        Leg,
        Neck,
        Foot,
        Head,
        Pectoral,
        Groin,
        Achilles,
        Wrist,
        Hip,
        Arm,
        Face,
        Thumb,
        Eye,
        Collarbone,
        Ribs,
        Jaw,
        Finger,
        Oblique,
        Abdominal,
        Hamstring,
        Flu
    }
}
