/*
 * Compares the stored base station's mobile terminals with those read from the device, producing
 * interruption results.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Interfaces;

public interface IMobileTerminalComparisonService
{
    List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation, List<MobileTerminalDto> deviceMobileTerminals);
}
