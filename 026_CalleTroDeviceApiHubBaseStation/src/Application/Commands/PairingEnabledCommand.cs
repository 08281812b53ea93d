/*
 * Command to turn pairing mode on or off: the base station id goes to the shared base request, and
 * the flag stays here.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands;

public class PairingEnabledCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
{
    public bool PairingEnabled { get; set; }

    public PairingEnabledCommand(int id, bool pairingEnabled) : base(id)
    {
        PairingEnabled = pairingEnabled;
    }
}
