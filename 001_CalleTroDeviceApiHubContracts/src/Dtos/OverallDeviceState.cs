/*
 * Overall state of a device and the warnings it reports with it.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class OverallDeviceState
{
    public OverallDeviceState(DeviceState state, string[]? warnings = null)
    {
        State = state;
        Warnings = warnings ?? [];
    }

    public DeviceState State { get; private set; }

    public string[] Warnings { get; private set; }
}
