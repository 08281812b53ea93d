/*
 * The three choices a caller makes for a matched device.
 */
namespace CalleTro.Matching.Contracts.Requests;

public enum MatchingActionType
{
    PushConfiguration = 0,
    PullConfiguration = 1,
    SkipDeviceMatching = 2
}
