/*
 * Public contract asking a device by IP whether it runs the SMO build, and what its firmware
 * update progress is.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

public interface ISmoBuildService
{
    Task<ResponseResult<bool?>> IsSmoBuildActive(string ip);
    Task<ResponseResult<int?>> GetUpdateProgress(string ip);
}
