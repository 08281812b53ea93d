/*
 * Shared base for the matching routing-slip activities. MassTransit calls Execute, which hands
 * control to the subclass's ExecuteActivity, and Compensate, which reports success without undoing
 * anything. Subclasses end a run through one of two routes: ThrowError raises a
 * RoutingSlipException that carries only the message code, and Completed logs and returns a
 * completed result. GetBaseStationFromDatabase loads the base station or stops the run the same
 * way.
 */
using System.Text.Json;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities;

public abstract class MatchingActivityBase<TArguments, TLog>(
    IDeviceCommunicationAdapter deviceCommunicationAdapter,
    IDeviceApiHubRepository deviceApiHubRepository,
    ILogger logger) : IActivity<TArguments, TLog>
    where TArguments : class where TLog : class
{
    private readonly ILogger _logger = logger;
    protected IDeviceCommunicationAdapter _deviceCommunicationAdapter = deviceCommunicationAdapter;
    protected IDeviceApiHubRepository _deviceApiHubRepository = deviceApiHubRepository;

    public Task<CompensationResult> Compensate(CompensateContext<TLog> context)
    {
        // No undo work is done; compensation is reported as finished immediately.
        return Task.FromResult(context.Compensated());
    }

    public Task<ExecutionResult> Execute(ExecuteContext<TArguments> context)
    {
        return ExecuteActivity(context);
    }

    protected abstract Task<ExecutionResult> ExecuteActivity(ExecuteContext<TArguments> context);

    protected static void ThrowError(ExecuteContext<TArguments> context, string messageCode, int? relatedObjectId)
    {
        // Always throws, so code after a call runs only on the success path.
        throw new RoutingSlipException(messageCode);
    }

    protected ExecutionResult Completed(ExecuteContext<TArguments> context, string messageCode, int? relatedObjectId,
        object? variables = null)
    {
        if (variables is not null)
        {
            // Variables are serialised to JSON only for the debug log entry.
            _logger.LogDebug("Variables: {Variables}", JsonSerializer.Serialize(variables));
        }

        _logger.LogInformation("Completing execution. MessageCode: {MessageCode}, RelatedObjectId: {RelatedObjectId}",
            messageCode, relatedObjectId);
        // Variables, when given, are attached to the result so later routing-slip steps can read
        // them.
        return variables is not null ? context.CompletedWithVariables(variables) : context.Completed();
    }

    /// <summary>
    /// Convenience overload that completes with an empty message code.
    /// </summary>
    protected ExecutionResult Completed(ExecuteContext<TArguments> context, int? productionDeviceId)
    {
        return Completed(context, string.Empty, productionDeviceId);
    }

    protected async Task<BaseStationDto> GetBaseStationFromDatabase(ExecuteContext<TArguments> context, int baseStationId)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        // A missing record ends the run here, so callers always receive a non-null base station.
        if (baseStation is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_basestation_from_database", baseStationId);
        }

        return baseStation;
    }
}
