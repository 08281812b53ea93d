/*
 * Request body carrying the single required audio interface source to select.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AudioInterfaceUpdateRequest
{
    public required AudioInterfaceSource AudioInterfaceSource { get; set; }
}
