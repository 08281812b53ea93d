/*
 * Returns the audio links of the device at the query's IP address by passing the call straight to
 * the communication adapter. The adapter's task is returned without being awaited here, so its
 * response and any exception reach the caller unchanged.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries;

public class GetAllAudioLinkQueryHandler(IDeviceCommunicationAdapter deviceCommunicationAdapter) :
    IHandlerWrapper<GetAllAudioLinkQuery, List<AudioLinkDto>
    >
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter = deviceCommunicationAdapter;

    public Task<ResponseResult<List<AudioLinkDto>>> Handle(GetAllAudioLinkQuery request,
        CancellationToken cancellationToken)
    {
        return _deviceCommunicationAdapter.GetAudioLinks(request.IpAddress);
    }
}
