/*
 * Kinds of item an audio interruption result refers to.
 */
namespace CalleTro.Matching.Contracts.Responses;

public enum AudioInterruptionResultType
{
    AudioLink=0,
    AudioInput=1,
    AudioOutput=2,
    MobileTerminal=3,
    RfChannel=4
}
