/*
 * Firmware update states; values are 0, 1 and 3, none uses 2.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum FirmwareUpdateInternalState
{
    Idle     = 0,
    Updating = 1,
    Failed   = 3,
}
