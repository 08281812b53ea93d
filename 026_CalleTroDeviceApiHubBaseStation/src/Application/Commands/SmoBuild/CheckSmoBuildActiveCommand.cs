/*
 * Command holding an IP address to query whether an SMO build is active there; the answer is a
 * nullable bool.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.SmoBuild;

public class CheckSmoBuildActiveCommand : IRequestWrapper<bool?>
{
    public string Ip { get; }
    public CheckSmoBuildActiveCommand(string ip)
    {
        Ip = ip;
    }
}
