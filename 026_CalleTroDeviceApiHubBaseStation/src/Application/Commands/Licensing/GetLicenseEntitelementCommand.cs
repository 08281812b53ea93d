/*
 * Reads the license entitlement of a device addressed by IP and returns it as a
 * LicenseEntitlementDto. The handler follows the same order as license activation. It validates
 * the address, returns the invalid-pattern validation error if the check fails, and only then asks
 * the license service.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.Licensing
{
    public class GetLicenseEntitelementCommand : IRequestWrapper<LicenseEntitlementDto>
    {
        /// <summary>
        /// Only the IP address is carried, so no other value narrows the entitlement lookup.
        /// </summary>
        public GetLicenseEntitelementCommand(string ipAddress)
        {
            IpAddress = ipAddress;
        }

        public string IpAddress { get; }
    }

    public class GetLicenseEntitelementCommandHandler : IHandlerWrapper<GetLicenseEntitelementCommand, LicenseEntitlementDto>
    {
        private ILicenseService _licenseService;
        private IIpAddressValidator _ipAddressValidator;

        public GetLicenseEntitelementCommandHandler(ILicenseService _licenseService, IIpAddressValidator _ipAddressValidator)
        {
            this._licenseService = _licenseService;
            this._ipAddressValidator = _ipAddressValidator;
        }

        public async Task<ResponseResult<LicenseEntitlementDto>> Handle(GetLicenseEntitelementCommand request, CancellationToken cancellationToken)
        {
            if (!_ipAddressValidator.IsValid(request.IpAddress))
            {
                return ResponseResult.ValidationError<LicenseEntitlementDto>("api_error_ip_address_invalid_pattern");
            }
            // The service's ResponseResult is returned as it is, whether it holds a value or an
            // error.
            return await _licenseService.GetLicenseEntitlement(request.IpAddress);
        }
    }
}
