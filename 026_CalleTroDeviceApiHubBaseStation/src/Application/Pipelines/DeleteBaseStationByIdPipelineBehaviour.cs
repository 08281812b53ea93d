/*
 * Guards the delete-base-station command before its handler runs. An id of zero or below is
 * rejected as a validation error. An id the repository does not report as existing returns a
 * not-found response that carries the id. Only otherwise does the request continue to the next
 * pipeline step.
 */
using System.Dynamic;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.Device;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Pipelines;

public class DeleteBaseStationByIdPipelineBehaviour(
    IDeviceApiHubRepository deviceApiHubRepository
) : IPipelineBehavior<DeleteBaseStationByIdCommand, ResponseResult<bool>>
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository = deviceApiHubRepository;

    public async Task<ResponseResult<bool>> Handle(DeleteBaseStationByIdCommand request,
        RequestHandlerDelegate<ResponseResult<bool>> next, CancellationToken cancellationToken)
    {
        if (request.BaseStationId <= 0)
            return ResponseResult.ValidationError(false, "api_error_basestation_id_is_not_valid");

        var isInDb = await _deviceApiHubRepository.IsBaseStationExist(request.BaseStationId);
        if (!isInDb)
        {
            // The expando object attaches the requested id under a property named baseStationId,
            // next to the error key.
            dynamic props = new ExpandoObject();
            props.baseStationId = request.BaseStationId;
            return ResponseResult.NotFoundWithProps<bool>("api_error_basestation_with_id_was_not_found", props);
        }

        return await next();
    }
}
