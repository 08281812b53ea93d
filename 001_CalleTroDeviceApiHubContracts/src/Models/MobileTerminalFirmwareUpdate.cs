/*
 * Holds a mobile terminal's firmware update state, parsed from a string, along with an optional
 * last status text. A string that does not parse to MtFirmwareUpdateState throws before any
 * property is set.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class MobileTerminalFirmwareUpdate
{
    public MobileTerminalFirmwareUpdate(string state, string? lastStatus)
    {
        if (!Enum.TryParse(state, out MtFirmwareUpdateState mobileTerminalFirmwareUpdateState))
        {
            throw new InvalidMtFirmwareUpdateStateException();
        }

        State = mobileTerminalFirmwareUpdateState;
        LastStatus = lastStatus;
    }

    public MtFirmwareUpdateState State
    {
        get;
    }

    public string? LastStatus
    {
        get;
    }
}
