/*
 * Command holding an IP address for which SMO build update progress is requested, answered with a
 * nullable int.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.SmoBuild;

public class SmoBuildUpdateProgressCommand : IRequestWrapper<int?>
{
    public SmoBuildUpdateProgressCommand(string ip)
    {
        Ip = ip;
    }

    public string Ip { get; }
}
