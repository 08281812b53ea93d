/*
 * Sets or clears the usage mark on a single device, but only for productions under solo control.
 * The request passes three gates in order: the IP must validate, the production must exist, and
 * its solo control flag must be true. Only then is the communication service asked to set or unset
 * the mark.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using CalleTro.Production.Shared.Contracts;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;

public class SetUsageMarkCommandHandler : IHandlerWrapper<SetUsageMarkCommand, bool>
{
    private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
    private readonly IIpAddressValidator _validator;
    private readonly IStageProductionView _stageProductionView;

   
    public SetUsageMarkCommandHandler(IUsageMarkCommunicationService usageMarkCommunicationService,
        IIpAddressValidator validator, IDeviceApiHubRepository deviceApiHubRepository, IStageProductionView stageProductionView)
    {
        _usageMarkCommunicationService = usageMarkCommunicationService;
        _validator = validator;
        _stageProductionView = stageProductionView;
    }

    public async Task<ResponseResult<bool>> Handle(SetUsageMarkCommand request,
        CancellationToken cancellationToken)
    {
        if (!_validator.IsValid(request.IpAddress))
        {
            return ResponseResult.ValidationError(false, "api_error_ip_address_invalid_pattern");
        }

        // The lookup comes after IP validation, so a malformed address fails without touching
        // production data.
        var stageProductionDto = await _stageProductionView.GetStageProductionById(request.ProductionId);
        if (stageProductionDto == null)
        {
            return ResponseResult.Fail<bool>("api_error_production_was_not_found");
        }

        var stageProductionSoloControlFlag = await _stageProductionView.GetStageProductionSoloControlFlag(request.ProductionId);
        // Only a value equal to true takes this branch; any other value skips the device call, and
        // the handler still reports Ok(true).
        if (stageProductionSoloControlFlag == true)
        {
            // NewDeviceInUseState picks set versus unset. The service's bool is wrapped as Ok, so
            // a false from the service still has success status.
            var responseUsageMark = request.NewDeviceInUseState
                ? await _usageMarkCommunicationService.SetUsageMarkSingleDevice(request.IpAddress)
                : await _usageMarkCommunicationService.UnsetUsageMarkSingleDevice(request.IpAddress);
            return ResponseResult.Ok(responseUsageMark);
        }

        return ResponseResult.Ok(true);
    }
}
