/*
 * Holds the device id and error code needed to mark a device as sync-failed.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.Matching.Commands;

public class ChangeDeviceToSyncFailedCommand(int deviceId, string errorCode) : IRequestWrapper<bool>
{
    public int DeviceId { get; } = deviceId;
    public string ErrorCode { get; } = errorCode;
}
