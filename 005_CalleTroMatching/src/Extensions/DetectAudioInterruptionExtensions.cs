/*
 * Adds two steps to the matching state machine for audio interruptions. After hardware validation
 * completes, it publishes a command to start detection. When detection results arrive, it stores
 * them on the saga instance and reports them as a configuration mismatch through the notifier.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Core.Events;
using MassTransit;

namespace CalleTro.Matching.Extensions;

public static class DetectAudioInterruptionExtensions
{
    public static EventActivityBinder<MatchingState, HardwareValidationCompletedReceived> StartDetectAudioInterruptionActivities(
        this EventActivityBinder<MatchingState, HardwareValidationCompletedReceived> binder)
    {
        return binder.PublishAsync(context => context.Init<StartDetectAudioInterruptionActivities>(context.Message));
    }

    public static EventActivityBinder<MatchingState, AudioInterruptionDetectedReceived> StoreAndPushDetectedAudioInterruptions(
        this EventActivityBinder<MatchingState, AudioInterruptionDetectedReceived> binder,
        ISscv2Notifier sscv2Notifier)
    {
        return binder.Then(context =>
        {
            // Assignment replaces any results stored earlier instead of adding to them.
            context.Saga.DetectedAudioInterruptions = context.Message.Results;

            sscv2Notifier.MatchingConfigMismatch(
                new ConfigMismatchDetectedData(
                    context.Message.ProcessId, context.Message.ProductionId,
                    context.Message.DeviceId, context.Message.Results));
        });
    }
}
