using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IAuthenticationStateProcessorService
{
    /// <summary>
    /// Process the first message (claim device state) of the authentication flow
    /// </summary>
    /// <param name="ipAddress"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    Task<ResponseResult<int>> ProcessClaimDeviceState(string ipAddress, string password);
}
