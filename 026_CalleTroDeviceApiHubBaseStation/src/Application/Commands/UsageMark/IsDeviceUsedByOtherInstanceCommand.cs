/*
 * Command holding an IP address to ask whether another instance is using that device, answered
 * with a bool.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class IsDeviceUsedByOtherInstanceCommand : IRequestWrapper<bool>
{
    public IsDeviceUsedByOtherInstanceCommand(string ipAddress)
    {
        IpAddress = ipAddress;
    }

    public string IpAddress { get; }
}
