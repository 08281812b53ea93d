/*
 * Reads a base station live from the device at the given IP address, not from the repository, and
 * maps the adapter's data to the DPC DTO. Any adapter error, missing data or null mapping result
 * ends in the same generic failure saying the device could not be reached.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries;

public class GetDeviceByIpQuery(string ipAddress) : IRequestWrapper<Contracts.Dpc.DpcBaseStationDto>
{
    public string IpAddress { get; set; } = ipAddress;
}

public class GetDeviceQueryHandler : IHandlerWrapper<GetDeviceByIpQuery, Contracts.Dpc.DpcBaseStationDto>
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

    public GetDeviceQueryHandler(IDeviceCommunicationAdapter deviceCommunicationAdapter,
        IProductionContextService productionStateService)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    public async Task<ResponseResult<Contracts.Dpc.DpcBaseStationDto>> Handle(GetDeviceByIpQuery request,
        CancellationToken cancellationToken)
    {
        var bsResponse = await _deviceCommunicationAdapter.GetBaseStation(request.IpAddress);

        if (bsResponse.ErrorType == ErrorType.None)
        {
            var bs = bsResponse.Data;
            // The null-conditional call covers a successful response that carries no data. In that
            // case the code falls through to the failure below.
            var generalInfo = bs?.MapToDto();

            if (generalInfo is not null) return ResponseResult.Ok(generalInfo);
        }

        // The adapter's own error type and message are not passed on. Every failure case returns
        // only this one error key.
        return ResponseResult.Fail<Contracts.Dpc.DpcBaseStationDto>(
            "api_error_basestation_cannot_connect_with_device"
        );
    }
}
