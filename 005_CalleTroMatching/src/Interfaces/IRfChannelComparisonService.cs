/*
 * Compares stored RF channels with the device's channels, which are passed as RfChannel models
 * rather than DTOs, listing interruptions.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Interfaces;

public interface IRfChannelComparisonService
{
    List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation, List<RfChannel> deviceRfChannels);
}
