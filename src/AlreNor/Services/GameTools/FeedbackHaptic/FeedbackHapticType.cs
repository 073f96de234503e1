/*
 * The haptic kinds that FeedbackHapticHandler.Trigger accepts; it has a single member.
 */
namespace AlreNor.Services.GameTools.FeedbackHaptic
{
    public enum FeedbackHapticType
    {
        ImpactLight
    }
}
