/*
 * Request to delete the stored certificate for the device at the given IP, answered with a bool.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.Application.Devices.Commands;

public class AcceptCertificateRemovalCommand : IRequestWrapper<bool>
{
    public string Ip { get; }
    
    public AcceptCertificateRemovalCommand(string ip)
    {
        Ip = ip;
    }
}
