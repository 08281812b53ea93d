/*
 * Contract for producing AudioLinkInfoDto objects synchronously, with no arguments.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;

public interface IAudioLinkInfoService
{
    IEnumerable<AudioLinkInfoDto> GetAudioLinkInfoDtos();
}
