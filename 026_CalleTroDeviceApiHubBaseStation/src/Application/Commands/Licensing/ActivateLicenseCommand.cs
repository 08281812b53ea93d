/*
 * Activates a license on a device addressed by IP, using a code supplied by the caller. The
 * handler checks the IP with the validator first. An invalid address returns a validation error
 * and the license service is not called; otherwise the service's bool result is returned.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.Licensing
{
    public class ActivateLicenseCommand : IRequestWrapper<bool>
    {
        public ActivateLicenseCommand(string ipAddress, string code)
        {
            IpAddress = ipAddress;
            Code = code;
        }

        public string IpAddress { get; }

        public string Code { get; }
    }

    public class ActivateLicenseCommandHandler : IHandlerWrapper<ActivateLicenseCommand, bool>
    {
        private ILicenseService _licenseService;
        private IIpAddressValidator _ipAddressValidator;

        /// <summary>
        /// The constructor parameters share the field names, so this. is needed to assign the
        /// fields rather than the parameters.
        /// </summary>
        public ActivateLicenseCommandHandler(ILicenseService _licenseService, IIpAddressValidator _ipAddressValidator)
        {
            this._licenseService = _licenseService;
            this._ipAddressValidator = _ipAddressValidator;
        }

        public async Task<ResponseResult<bool>> Handle(ActivateLicenseCommand request, CancellationToken cancellationToken)
        {
            if (!_ipAddressValidator.IsValid(request.IpAddress))
            {
                return ResponseResult.ValidationError<bool>("api_error_ip_address_invalid_pattern");
            }

            // Code is forwarded without any check in this handler.
            return await _licenseService.ActivateLicense(request.IpAddress, request.Code);
        }
    }
}
