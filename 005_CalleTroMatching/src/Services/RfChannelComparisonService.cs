/*
 * Compares a production base station's RF channels with the channels read from a device. It
 * returns one update-type RF-channel audio interruption result for each channel whose settings
 * differ. Each production channel is looked up by identifier in the device list, and device
 * channels with no production counterpart are ignored.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Services;

public class RfChannelComparisonService : IRfChannelComparisonService
{
    public List<AudioInterruptionResult> Compare(BaseStationDto productionBaseStation, List<RfChannel> deviceRfChannels)
    {
        var result = new List<AudioInterruptionResult>();

        foreach (var productionRfChannel in productionBaseStation.RfChannels)
        {
            // Single throws if the device list has no channel with this identifier or has more
            // than one.
            var deviceRfChannel = deviceRfChannels.Single(x => x.Id == productionRfChannel.Id);

            if (IsConfigMismatch(productionRfChannel, deviceRfChannel))
            {
                result.Add(
                    new AudioInterruptionResult(
                        AudioInterruptionResultType.RfChannel,
                        AudioInterruptionActionType.Update,
                        productionBaseStation.Id,
                        productionRfChannel.Id.RfChannelId,
                        "api_error_matching_rf_channel_settings_changed"));
            }
        }

        return result;
    }

    /// <summary>
    /// Compares frequency, bandwidth mode, transmit power, mute and startup state. A value missing
    /// on both sides counts as equal, while a value missing on only one side counts as a mismatch.
    /// </summary>
    private static bool IsConfigMismatch(RfChannel productionRfChannel, RfChannel deviceRfChannel) =>
        productionRfChannel.FrequencyInMHz != deviceRfChannel.FrequencyInMHz ||
        productionRfChannel.BandwidthModeV2?.Value != deviceRfChannel.BandwidthModeV2?.Value ||
        productionRfChannel.TxPower?.Value != deviceRfChannel.TxPower?.Value ||
        productionRfChannel.RfMute != deviceRfChannel.RfMute ||
        productionRfChannel.RfStateOnStartUp != deviceRfChannel.RfStateOnStartUp;
}
