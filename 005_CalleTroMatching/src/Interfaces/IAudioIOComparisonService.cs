/*
 * Compares a production's stored base station with the inputs and outputs read from the device,
 * returning audio interruptions for each direction separately.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Interfaces;

public interface IAudioIOComparisonService
{ 
    List<AudioInterruptionResult> CompareInputs(BaseStationDto productionBaseStation, List<AudioInputDto> deviceAudioInputs);
    List<AudioInterruptionResult> CompareOutputs(BaseStationDto productionBaseStation, List<AudioOutputDto> deviceAudioOutputs);
}
