using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.FirmwareMismatch
{
    /// <summary>
    /// Command to detect firmware mismatch between main and module.
    /// </summary>
    public class DetectFirmwareMismatchCommand : IRequestWrapper<FirmwareMismatchDto>
    {
        public string IpAddress { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DetectFirmwareMismatchCommand"/> class.
        /// </summary>
        public DetectFirmwareMismatchCommand(string ipAddress)
        {
            IpAddress = ipAddress;
        }
    }

    /// <summary>
    /// Handler for the DetectFirmwareMismatchCommand.
    /// </summary>
    public class GetFirmwareMismatchCommandHandler : IHandlerWrapper<DetectFirmwareMismatchCommand, FirmwareMismatchDto>
    {
        private IFirmwareMismatchService _firmwareMismatchService;
        private IIpAddressValidator _ipAddressValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetFirmwareMismatchCommandHandler"/> class.
        /// </summary>
        public GetFirmwareMismatchCommandHandler(IFirmwareMismatchService _firmwareMismatchService, IIpAddressValidator _ipAddressValidator)
        {
            this._firmwareMismatchService = _firmwareMismatchService;
            this._ipAddressValidator = _ipAddressValidator;
        }

        /// <summary>
        /// Handles the command to detect firmware mismatch.
        /// </summary>
        public async Task<ResponseResult<FirmwareMismatchDto>> Handle(DetectFirmwareMismatchCommand request, CancellationToken cancellationToken)
        {
            if (!_ipAddressValidator.IsValid(request.IpAddress))
            {
                return ResponseResult.ValidationError<FirmwareMismatchDto>("api_error_ip_address_invalid_pattern");
            }
            return await _firmwareMismatchService.DetectFirmwareMismatch(request.IpAddress);
        }
    }
}
