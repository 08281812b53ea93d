/*
 * Extends the matching state machine's activity chains in two ways. It adds state transitions that
 * also send the new state to the notifier. It adds failure handling that logs each exception,
 * records the error on the saga instance and reports it, or sets the device state to SyncFailed
 * with an error code. Each method returns the binder, so calls can be chained in the state
 * machine's definition.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Core.Events;
using MassTransit;

namespace CalleTro.Matching.Extensions;

public static class MatchingStateMachineBehaviorExtensions
{
    /// <summary>
    /// Wraps the plain transition. The notification runs after the state change and only for
    /// messages that are MatchingDetails, so other message types change state without any
    /// notification.
    /// </summary>
    public static EventActivityBinder<MatchingState, T> TransitionTo<T>(
        this EventActivityBinder<MatchingState, T> binder, State state, ISscv2Notifier sscv2Notifier)
        where T : class
    {
        return binder.TransitionTo(state).ThenAsync(async context =>
        {
            if (context.Message is MatchingDetails message)
            {
                var matchingStateChanged =
                    new MatchingStateChanged(message.ProcessId, state?.Name, string.Empty, message.DeviceId);
                await sscv2Notifier.MatchingStateChangedEvent(matchingStateChanged);
            }
        });
    }

    public static EventActivityBinder<MatchingState, MatchingFailedReceived> ProcessErrorMessage(
        this EventActivityBinder<MatchingState, MatchingFailedReceived> binder, ISscv2Notifier sscv2Notifier)
    {
        return binder.ThenAsync(async context =>
        {
            foreach (var exInfo in context.Message.ExceptionsInfo)
            {
                var errorMessage =
                    $"ProcessId: ({context.Message.ProcessId}), ErrorCode: {context.Message.ErrorCode}, Exception: {exInfo.Message}";

                LogContext.Error?.Log(errorMessage);
                LogContext.Error?.Log(exInfo.StackTrace);
            }

            // Joins all exception messages with " | ". Messages A and B give "A | B", and an empty
            // list gives an empty string.
            context.Saga.Message =
                string.Join(" | ", context.Message.ExceptionsInfo.Select(x => x.Message));

            // Reports the saga's current status, not a new state, together with the failure's
            // error code.
            await sscv2Notifier.MatchingStateChangedEvent(new MatchingStateChanged(
                context.Message.ProcessId, context.Saga.Status,
                context.Message.ErrorCode, context.Saga.DeviceId));
        });
    }

    public static EventActivityBinder<MatchingState, MatchingFailedReceived> StoreDataAndChangeDeviceStateToSyncFailed(
        this EventActivityBinder<MatchingState, MatchingFailedReceived> binder, ISscv2Notifier sscv2Notifier,
        IProductionContextService productionContextService)
    {
        return binder.ThenAsync(async context =>
        {
            context.Saga.Message = context.Message.ErrorCode;
            await productionContextService.ChangeDeviceState(context.Message.DeviceId,
                DeviceStateInProduction.SyncFailed,
                context.Message.ErrorCode);
        });
    }

    public static EventActivityBinder<MatchingState, SkipDeviceMatchingEvent> ChangeDeviceStateToSyncFailed(
        this EventActivityBinder<MatchingState, SkipDeviceMatchingEvent> binder, ISscv2Notifier sscv2Notifier,
        IProductionContextService productionContextService)
    {
        return binder.ThenAsync(async context =>
        {
            await productionContextService.ChangeDeviceState(context.Message.DeviceId,
                DeviceStateInProduction.SyncFailed, "api_error_matching_device_skipped_by_user");
        });
    }
}
