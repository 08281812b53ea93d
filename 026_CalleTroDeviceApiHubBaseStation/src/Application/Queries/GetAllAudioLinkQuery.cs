/*
 * Defines a request that carries an IP address, set once in the constructor, and expects a list of
 * AudioLinkDto as its response.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Queries;

public class GetAllAudioLinkQuery : IRequestWrapper<List<AudioLinkDto>>
{
    public string IpAddress { get; }

    public GetAllAudioLinkQuery(string ipAddress)
    {
        IpAddress = ipAddress;
    }
}
