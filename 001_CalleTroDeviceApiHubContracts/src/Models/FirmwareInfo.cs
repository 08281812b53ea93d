/*
 * Firmware status of a device. It holds versions, an update state, progress and the last status
 * texts. The public constructor requires a state string that parses to FirmwareUpdateInternalState
 * and throws otherwise. The other properties are set afterward.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class FirmwareInfo
{
    public FirmwareInfo(string state)
    {
        // This TryParse overload matches member names case-sensitively and also accepts numeric
        // strings.
        if (!Enum.TryParse(state, out FirmwareUpdateInternalState firmwareUpdateState))
        {
            throw new InvalidFirmwareUpdateStateException();
        }

        this.State = firmwareUpdateState;
    }

    /// <summary>
    /// Leaves every property, including State, unset.
    /// </summary>
    private FirmwareInfo()
    {
    }

    public string? DeviceVersion
    {
        get;
        set;
    }

    public string? DanteVersion
    {
        get;
        set;
    }

    public FirmwareUpdateInternalState? State
    {
        get;
        set;
    }

    public int? Progress
    {
        get;
        set;
    }

    public string? LastStatus
    {
        get;
        set;
    }

    public string? LastStatusDetailed
    {
        get;
        set;
    }
}
