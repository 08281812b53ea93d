/*
 * Checks that the base station recorded in the database is reachable and is the same physical
 * device before matching continues. It requires a non-blank IP address and reads the device
 * identity through the resilience pipeline. It then waits for the device to reach the Normal state
 * and compares the stored serial with the one the device reports. Each failed check is reported
 * through ThrowError with a message key and the station id; if none fires, the activity completes
 * with the station id.
 */
using MassTransit;
using Microsoft.Extensions.Logging;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Interfaces;

namespace CalleTro.Matching.Activities
{
    public class ValidateBaseStation : MatchingActivityBase<MatchingArguments, MatchingLog>
    {
        #region Fields

        private readonly IMatchingResilienceStrategy _matchingResilienceStrategy;

        #endregion

        #region Constructors

        public ValidateBaseStation(
            IDeviceCommunicationAdapter deviceCommunicationAdapter,
            IDeviceApiHubRepository deviceApiHubRepository,
            IMatchingResilienceStrategy matchingResilienceStrategy,
            ILogger<ValidateBaseStation> logger)
            : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
        {
            _matchingResilienceStrategy = matchingResilienceStrategy;
        }

        #endregion

        #region Overrides

        protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
        {
            var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);
            // The address is checked before any device call, since every call below is sent to it.
            if (string.IsNullOrWhiteSpace(productionBaseStation.IpAddress))
            {
                ThrowError(context,
                    Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingInvalidIpAddress,
                    productionBaseStation.Id);
            }

            var identityResponse = await _matchingResilienceStrategy.PipelineForResponseResult<CalleTro.DeviceApiHub.Contracts.Dtos.DeviceIdentity>()
                .ExecuteAsync(async token =>
                {
                    return await _deviceCommunicationAdapter.GetDeviceIdentity(productionBaseStation.IpAddress);
                });

            if (identityResponse.ErrorType == ErrorType.None && identityResponse.Data is not null)
            {
                var stateResponse = await _matchingResilienceStrategy.PipelineForResponseResult<CalleTro.DeviceApiHub.Contracts.Dtos.OverallDeviceState>()
                    .ExecuteAsync(async token =>
                    {
                        return await _deviceCommunicationAdapter.GetDeviceState(productionBaseStation.IpAddress);
                    });

                // Polls up to 60 more times, one second apart, so a device that is still starting
                // up gets roughly a minute to settle; these repeat polls call the adapter directly
                // rather than through the pipeline.
                var stabilizingAttempts = 60;
                var attempt = 0;
                while (stateResponse.Data?.State != CalleTro.DeviceApiHub.Contracts.Enums.DeviceState.Normal && attempt < stabilizingAttempts)
                {
                    await Task.Delay(1000);
                    stateResponse = await _deviceCommunicationAdapter.GetDeviceState(productionBaseStation.IpAddress);
                    ++attempt;
                }

                // Only a device still Initializing after the wait is reported here; any other
                // non-Normal state, or a null state, falls through to the serial check.
                if (stateResponse.Data?.State == CalleTro.DeviceApiHub.Contracts.Enums.DeviceState.Initializing)
                {
                    ThrowError(context,
                        Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingDeviceCommunicationError,
                        productionBaseStation.Id);
                }
            }
            else
            {
                // An HTTP 408 request timeout is reported as a communication error, separately
                // from the generic cannot-get-serial error below.
                if (identityResponse.HttpError == 408)
                {
                    ThrowError(context,
                        Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingDeviceCommunicationError,
                        productionBaseStation.Id);
                }

                ThrowError(context,
                    Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingCannotGetSerialNumberFromDevice,
                    productionBaseStation.Id);
            }
            // string.Equals compares ordinally and case-sensitively; if the identity data is null
            // the device serial counts as null and matches only a null stored serial.
            if (!string.Equals(productionBaseStation.Serial, identityResponse.Data?.Serial))
            {
                ThrowError(context,
                    Exceptions.ExceptionMessages.ExceptionMessageKeys.Api.ApiErrorMatchingSerialNumberNotMatched,
                    productionBaseStation.Id);
            }

            return Completed(context, productionBaseStation.Id);
        }

        #endregion
    }
}
