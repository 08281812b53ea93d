/*
 * Pushes the antenna-port bindings stored in the database for a base station to the device itself,
 * one port at a time. The station is loaded by the device id in the activity arguments. Each
 * port's bindings are turned into an update and sent to the station's IP address through the
 * resilience pipeline. A failed response for a port is reported through ThrowError with that
 * port's id. When the loop finishes, the activity completes with the station id.
 */
using MassTransit;
using Microsoft.Extensions.Logging;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Activities.PushConfig
{
    public class PushConfigAntennaBindings : MatchingActivityBase<MatchingArguments, MatchingLog>
    {
        #region Fields

        /// <summary>
        /// Supplies the resilience pipeline that wraps each per-port device call made in
        /// ExecuteActivity.
        /// </summary>
        private IMatchingResilienceStrategy _matchingResilienceStrategy;

        #endregion

        #region Constructors

        public PushConfigAntennaBindings(
            IDeviceCommunicationAdapter deviceCommunicationAdapter,
            IDeviceApiHubRepository deviceApiHubRepository,
            IMatchingResilienceStrategy matchingResilienceStrategy,
            ILogger<PushConfigAntennaBindings> logger)
            : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
        {
            _matchingResilienceStrategy = matchingResilienceStrategy;
        }

        #endregion

        #region Overrides

        protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
        {
            var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

            foreach (var antennaPort in productionBaseStation.AntennaPorts)
            {
                // Each stored binding keeps its id and is cast to AntennaPortBindingType, then
                // converted to its string form, so the device receives the full binding list for
                // this port.
                var bindingUpdates = antennaPort.Bindings
                    .Select(x => new AntennaBindingUpdate(x.Id.Value, AntennaPortBinding.GetStringValue((AntennaPortBindingType)x.Binding.Value)))
                    .ToList();

                var update = new AntennaPortUpdate(antennaPort.Id.ValueString);
                update.Bindings.AddRange(bindingUpdates);

                // The pipeline is typed on a bool response, but only its ErrorType is checked
                // below; the returned data itself is not used.
                var updateAntennaPortBindingsResponse = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async (token) =>
               {
                   return await _deviceCommunicationAdapter.UpdateAntennaPort(productionBaseStation.IpAddress, antennaPort.Id.ValueString, update);
               });

                if (updateAntennaPortBindingsResponse.ErrorType != ErrorType.None)
                {
                    ThrowError(context,
                        Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingNotAllAntennaBindingsUpdated,
                        antennaPort.Id.Value);
                }
            }

            return Completed(context, productionBaseStation.Id);
        }

        #endregion
    }
}
