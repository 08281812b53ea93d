/*
 * Immutable command to set or clear the usage mark on the device at an IP address. The production
 * id decides whether the mark is applied at all.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class SetUsageMarkCommand : IRequestWrapper<bool>
{
    public SetUsageMarkCommand(string ipAddress, bool newDeviceInUseState, int productionId)
    {
        IpAddress = ipAddress;
        NewDeviceInUseState = newDeviceInUseState;
        ProductionId = productionId;
    }

    public string IpAddress { get; }
    public bool NewDeviceInUseState { get; }
    public int ProductionId { get; }
}
