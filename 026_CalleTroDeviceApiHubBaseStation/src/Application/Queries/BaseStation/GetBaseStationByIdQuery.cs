/*
 * Fetching one base station by id is delegated entirely to the base-station service, and the
 * service's response is returned unchanged. The query only carries the id, which is fixed when the
 * query is constructed.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries.BaseStation;

public class GetBaseStationByIdQuery(int id) : IRequestWrapper<DpcBaseStationDto>
{
    public int BaseStationId { get; } = id;
}

public class GetDeviceByIdQueryHandler : IHandlerWrapper<GetBaseStationByIdQuery, DpcBaseStationDto>
{
    private readonly IBaseStationService _baseStationService;

    public GetDeviceByIdQueryHandler(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }

    public async Task<ResponseResult<DpcBaseStationDto>> Handle(GetBaseStationByIdQuery request,
        CancellationToken cancellationToken)
    {
        // The handler does not check the id itself. Unknown or non-positive ids are left to the
        // service to handle.
        return await _baseStationService.GetDpcBaseStationDto(request.BaseStationId);
    }
}
