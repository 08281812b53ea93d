/*
 * Public contract that checks the device at an IP for a firmware mismatch, wrapped in a
 * ResponseResult.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

public interface IFirmwareMismatchService
{
    Task<ResponseResult<FirmwareMismatchDto>> DetectFirmwareMismatch(string ip);
}
