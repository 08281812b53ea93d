/*
 * Mobile terminals of one base station that were created or changed.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;

public class MobileTerminalsCreatedMessage
{
    public int BaseStationId { get; set; }
    public List<DpcMobileTerminalDto> MobileTerminals { get; set; } = [];
}

public class MobileTerminalsChangedMessage
{
    public int BaseStationId { get; set; }
    public List<DpcMobileTerminalDto> MobileTerminals { get; set; } = [];
}
