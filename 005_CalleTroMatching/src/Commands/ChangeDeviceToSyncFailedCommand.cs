/*
 * Immutable MediatR request carrying a device id and an error code, answered with a
 * ResponseResult<bool>; both values are set only in the constructor.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using MediatR;

namespace CalleTro.Matching.Commands;

public class ChangeDeviceToSyncFailedCommand : IRequestWrapper<bool>, IRequest<ResponseResult<bool>>
{
    public ChangeDeviceToSyncFailedCommand(int deviceId, string errorCode)
    {
        DeviceId = deviceId;
        ErrorCode = errorCode;
    }

    public int DeviceId { get; }
    public string ErrorCode { get; }
}
