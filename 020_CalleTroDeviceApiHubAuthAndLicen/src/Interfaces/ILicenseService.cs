/*
 * Public contract for reading a device's license entitlement by IP, reading RF restrictions by
 * base station id, and activating a license with a code.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

public interface ILicenseService
{
    Task<ResponseResult<LicenseEntitlementDto>> GetLicenseEntitlement(string ip);
    Task<ResponseResult<RfRestrictionsDto>> GetRfRestrictions(int baseStationId);
    Task<ResponseResult<bool>> ActivateLicense(string ip, string code);
}
