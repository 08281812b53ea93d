/*
 * Removes a base station from its production by id. The command carries only the id, and the
 * handler returns the service's bool task directly.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.Device
{
    public class DeleteBaseStationByIdCommand : IRequestWrapper<bool>
    {
        public int BaseStationId { get; }

        public DeleteBaseStationByIdCommand(int baseStationId)
        {
            BaseStationId = baseStationId;
        }
    }

    public class DeleteBaseStationByIdCommandHandler : IHandlerWrapper<DeleteBaseStationByIdCommand, bool>
    {
        private readonly IBaseStationService _baseStationService;

        public DeleteBaseStationByIdCommandHandler(IBaseStationService baseStationService)
        {
            _baseStationService = baseStationService;
        }

        public Task<ResponseResult<bool>> Handle(DeleteBaseStationByIdCommand request, CancellationToken cancellationToken)
        {
            // No lookup or check on the id happens before the service call. The task is passed
            // through unawaited, so any exception from the service surfaces when the caller awaits
            // it.
            return _baseStationService.DeleteBaseStationFromProduction(request.BaseStationId);
        }
    }
}
