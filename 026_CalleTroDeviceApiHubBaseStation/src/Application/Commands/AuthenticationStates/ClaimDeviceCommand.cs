/*
 * Claims a device reached by IP address and returns an int from the authentication state
 * processor. The handler first checks the address with the injected validator and calls the
 * processor only if the check passes, so a malformed address never reaches it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AuthenticationStates
{
    public class ClaimDeviceCommand : IRequestWrapper<int>
    {
        /// <summary>
        /// Password defaults to null, so a claim can be issued with an address alone. Either way,
        /// the value is passed on unchanged.
        /// </summary>
        public ClaimDeviceCommand(string ipAddress, string password = null)
        {
            IpAddress = ipAddress;
            Password = password;
        }

        public string IpAddress { get; }

        public string Password { get; }
    }

    public class ClaimDeviceCommandHandler : IHandlerWrapper<ClaimDeviceCommand, int>
    {
        private readonly IAuthenticationStateProcessorService _authenticationStateProcessor;
        private readonly IIpAddressValidator _validator;

        public ClaimDeviceCommandHandler(IAuthenticationStateProcessorService authenticationStateProcessor, IIpAddressValidator validator)
        {
            _authenticationStateProcessor = authenticationStateProcessor;
            _validator = validator;
        }

        public async Task<ResponseResult<int>> Handle(ClaimDeviceCommand request, CancellationToken cancellationToken)
        {
            if(!_validator.IsValid(request.IpAddress))
            {
                // The error carries a message key rather than text, which matches the other
                // IP-checked commands here.
                return ResponseResult.ValidationError<int>("api_error_ip_address_invalid_pattern");
            }
            return await _authenticationStateProcessor.ProcessClaimDeviceState(request.IpAddress, request.Password);
        }
    }
}
