/*
 * Checks whether the device at a given IP is marked as used by another instance. The address is
 * validated first, and only a valid one reaches the usage mark communication service, whose result
 * is returned as it is.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class IsDeviceUsedByOtherInstanceCommandHandler : IHandlerWrapper<IsDeviceUsedByOtherInstanceCommand, bool>
{
    IUsageMarkCommunicationService _service;
    IIpAddressValidator _validator;

    public IsDeviceUsedByOtherInstanceCommandHandler(IUsageMarkCommunicationService usageMarkCommunicationService,
        IIpAddressValidator validator)
    {
        _service = usageMarkCommunicationService;
        _validator = validator;
    }

    public async Task<ResponseResult<bool>> Handle(IsDeviceUsedByOtherInstanceCommand request,
        CancellationToken cancellationToken)
    {
        if (!_validator.IsValid(request.IpAddress))
        {
            // An invalid address ends here with a validation error carrying false and the message
            // key, so the service is never called.
            return ResponseResult.ValidationError(false, "api_error_ip_address_invalid_pattern");
        }

        return await _service.IsUsedByOtherInstance(request.IpAddress);
    }
}
