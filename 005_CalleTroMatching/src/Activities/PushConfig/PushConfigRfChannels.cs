/*
 * Writes every RF channel setting stored in the database for one base station to the device.
 * ExecuteActivity loads the base station and builds an RfChannelUpdate from each stored channel.
 * It sends these one by one through a resilience pipeline from IMatchingResilienceStrategy and
 * passes any error response to ThrowError with that channel's id. With no RF channels, no request
 * is sent and the activity completes.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities.PushConfig
{
    public class PushConfigRfChannels : MatchingActivityBase<MatchingArguments, MatchingLog>
    {
        private readonly IMatchingResilienceStrategy _matchingResilienceStrategy;

        public PushConfigRfChannels(
            IDeviceCommunicationAdapter deviceCommunicationAdapter,
            IDeviceApiHubRepository deviceApiHubRepository,
            IMatchingResilienceStrategy matchingResilienceStrategy,
            ILogger<PushConfigRfChannels> logger) : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
        {
            _matchingResilienceStrategy = matchingResilienceStrategy;
        }

        protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
        {
            // get current production base station from database
            var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

            foreach (var rfChannel in productionBaseStation.RfChannels)
            {
                // The optional settings TxPower, BandwidthModeV2 and RfStateOnStartUp become null
                // through the ?. operators when the database has no value. The bandwidth mode and
                // startup state are sent as strings.
                var update = new RfChannelUpdate(
                    rfChannelId: rfChannel.Id.RfChannelId,
                    txPower: rfChannel.TxPower?.Value,
                    frequencyInMHz: rfChannel.FrequencyInMHz,
                    bandwidthMode: rfChannel.BandwidthModeV2?.Value.ToString(),
                    rfMute: rfChannel.RfMute,
                    rfStateOnStartup: rfChannel.RfStateOnStartUp?.ToString()
                );

                // The call uses the base station's IP and this channel's RfChannelId, so channels
                // are written in database order.
                var updateResponse = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await _deviceCommunicationAdapter.UpdateRfChannel(productionBaseStation.IpAddress, rfChannel.Id.RfChannelId, update));

                if (updateResponse.ErrorType != ErrorType.None)
                {
                    ThrowError(context, "api_error_matching_cannot_update_rf_channel", rfChannel.Id.RfChannelId);
                }
            }

            // Completion carries an empty message and the base station id.
            return Completed(context, string.Empty, productionBaseStation.Id);
        }
    }
}
