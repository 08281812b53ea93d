/*
 * Public contract for claiming a device at an IP address, with or without a password, and for
 * per-IP credential handling by serial.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

public interface IAuthenticationService
{
    Task<ResponseResult<int>> ClaimDeviceWithPassword(string ipAddress, string password, bool passwordFromDb = false);
    Task<ResponseResult<int>> ClaimDeviceWithoutPassword(string ipAddress);
    void SyncDevicePasswordHolder(string oldIpAddress, string ipAddress);
    Task LoadCredentialIntoMemory(string serial, string ipAddress);
}
