/*
 * Five device link states, fixed as integer values zero to four.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public enum MtFirmwareUpdate
{
    Disconnected  = 0,
    Connected     = 1,
    Syncing       = 2,
    Sleeping      = 3,
    Updating      = 4,
}
