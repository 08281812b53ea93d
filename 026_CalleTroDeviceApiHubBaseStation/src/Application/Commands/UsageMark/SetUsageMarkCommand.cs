using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class SetUsageMarkCommand : IRequestWrapper<bool>
{
    public SetUsageMarkCommand(string ipAddress, int productionId)
    {
        IpAddress = ipAddress;
        ProductionId = productionId;
    }

    public string IpAddress { get; }
    public int ProductionId { get; }
}
