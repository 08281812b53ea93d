/*
 * Request body carrying the single required audio channel source to use as default.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class DefaultAudioInterfaceRequest
{
    public required AudioChannelSource AudioChannelSource { get; set; }
}
