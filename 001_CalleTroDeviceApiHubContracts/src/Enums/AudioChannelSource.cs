/*
 * Audio channel sources; Unknown is an alias sharing None's zero value.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AudioChannelSource
{
    None  = 0,
    Dante = 1,
    Madi1 = 2,
    Madi2 = 3,
    Mic   = 4,
    Unknown = None,
}
