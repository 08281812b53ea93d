/*
 * Claims the device at an IP address. A null, empty or whitespace-only password claims without a
 * password; any other password is passed on with the flag set to false. The authentication
 * service's integer result is returned unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    [ExcludeFromCodeCoverage]
    public class AuthenticationStateProcessorService : IAuthenticationStateProcessorService
    {
        private readonly IAuthenticationService _authenticationService;

        public AuthenticationStateProcessorService(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        public async Task<ResponseResult<int>> ProcessClaimDeviceState(string ipAddress, string password)
        {
            return string.IsNullOrWhiteSpace(password)
                ? await _authenticationService.ClaimDeviceWithoutPassword(ipAddress)
                : await _authenticationService.ClaimDeviceWithPassword(ipAddress, password, false);
        }
    }
}
