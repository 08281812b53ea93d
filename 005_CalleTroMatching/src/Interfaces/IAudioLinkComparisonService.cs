/*
 * Compares stored base station audio links with device links, listing resulting interruptions.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Interfaces;

public interface IAudioLinkComparisonService
{
    List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation, List<AudioLinkDto> deviceAudioLinks);
}
