/*
 * Defines a query with no parameters that asks for the full audio link catalog, and its handler.
 * The handler gets an IAudioLinkInfoService through its constructor and returns that service's
 * entries wrapped as a successful ResponseResult.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries;

public class GetAllAudioLinkInfoQuery : IRequestWrapper<IEnumerable<AudioLinkInfoDto>>
{
}

public class
    GetAllAudioLinkInfoQueryHandler : IHandlerWrapper<GetAllAudioLinkInfoQuery, IEnumerable<AudioLinkInfoDto>>
{
    private readonly IAudioLinkInfoService _audioLinkInfoService;

    public GetAllAudioLinkInfoQueryHandler(IAudioLinkInfoService audioLinkInfoService)
    {
        _audioLinkInfoService = audioLinkInfoService;
    }

    public Task<ResponseResult<IEnumerable<AudioLinkInfoDto>>> Handle(GetAllAudioLinkInfoQuery request,
        CancellationToken cancellationToken)
    {
        // The service builds its list synchronously, so the result is handed back as an already
        // completed task instead of being awaited.
        return Task.FromResult(ResponseResult.Ok(_audioLinkInfoService.GetAudioLinkInfoDtos()));
    }
}
