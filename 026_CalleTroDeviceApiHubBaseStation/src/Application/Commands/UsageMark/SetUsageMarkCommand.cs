using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class SetUsageMarkCommand : IRequestWrapper<bool>
{
    public SetUsageMarkCommand(string ipAddress, int deviceId)
    {
        IpAddress = ipAddress;
        ProductionId = deviceId;
    }

    public string IpAddress { get; }
    public int ProductionId { get; }
}
