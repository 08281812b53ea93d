/*
 * Carries both interface versions, the current firmware version and a resolution text for a
 * firmware mismatch.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class FirmwareMismatchDto
{
    /// <summary>
    /// Nullable, so an unset result stays distinct from false.
    /// </summary>
    public bool? IsMismatch { get; set; }
    public string CalleTroInterfaceVersion { get; set; }

    public string BaseStationInterfaceVersion { get; set; }
    public string MismatchResolution { get; set; }

    public string CurrentFirmwareVersion { get; set; }

}
