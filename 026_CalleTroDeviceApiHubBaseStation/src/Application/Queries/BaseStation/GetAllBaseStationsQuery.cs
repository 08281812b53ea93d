/*
 * Answers the request for all base stations from the repository alone, without contacting any
 * device. The handler loads the stored base stations, maps each one to its DPC DTO with MapToDto,
 * and wraps the resulting sequence in a success response.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries.BaseStation;

public class GetAllBaseStationsQuery : IRequestWrapper<IEnumerable<DpcBaseStationDto>>;

public class GetAllBaseStationsQueryHandler : IHandlerWrapper<GetAllBaseStationsQuery, IEnumerable<DpcBaseStationDto>>
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;

    public GetAllBaseStationsQueryHandler(IDeviceApiHubRepository deviceApiHubRepository)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
    }

    public async Task<ResponseResult<IEnumerable<DpcBaseStationDto>>> Handle(GetAllBaseStationsQuery request,
        CancellationToken cancellationToken)
    {
        // There is no filtering or failure path here. If the repository returns no stations, the
        // response is still Ok, with an empty sequence.
        var baseStations = await _deviceApiHubRepository.GetBaseStations();

        return ResponseResult.Ok(
            baseStations.Select(bs =>
            {
                return bs.MapToDto();
            }));
    }
}
