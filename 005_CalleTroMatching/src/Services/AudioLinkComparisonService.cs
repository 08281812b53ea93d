/*
 * Compares the production's audio links for one base station with the device's links by index.
 * Links found only in the production become Add, links on both sides whose mode or RF channel
 * differ become Update, and device links the production does not use become Remove. Results come
 * in production order, followed by the Remove entries in device order.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Services;

public class AudioLinkComparisonService : IAudioLinkComparisonService
{
    public List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation, List<AudioLinkDto> deviceAudioLinks)
    {
        var results = new List<AudioInterruptionResult>();

        foreach (var productionAudioLink in productionBaseStation.AudioLinks)
        {
            // SingleOrDefault throws if the device has two links with the same index.
            var deviceAudioLink = deviceAudioLinks.SingleOrDefault(x => x.Index == productionAudioLink.Index);
            if (deviceAudioLink is null)
            {
                results.Add(new AudioInterruptionResult(AudioInterruptionResultType.AudioLink, AudioInterruptionActionType.Add,
                    productionBaseStation.Id, productionAudioLink.Index, "api_error_matching_audio_link_not_found_on_device"));
            }
            else if (deviceAudioLink.Mode != productionAudioLink.Mode || deviceAudioLink.RfChannel != productionAudioLink.RfChannel)
            {
                results.Add(new AudioInterruptionResult(AudioInterruptionResultType.AudioLink, AudioInterruptionActionType.Update,
                    productionBaseStation.Id, productionAudioLink.Index, "api_error_matching_audio_link_configuration_mismatch"));
            }
        }

        // Example: device indices 1, 2, 3 and production indices 1, 2 give one Remove, for index
        // 3.
        foreach (var deviceAudioLink in deviceAudioLinks.Where(x => productionBaseStation.AudioLinks.All(y => y.Index != x.Index)))
        {
            results.Add(new AudioInterruptionResult(AudioInterruptionResultType.AudioLink, AudioInterruptionActionType.Remove,
                productionBaseStation.Id, deviceAudioLink.Index, "api_error_matching_audio_link_not_used_in_production"));
        }

        return results;
    }
}
