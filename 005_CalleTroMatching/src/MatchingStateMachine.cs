/*
 * Runs one device's matching as a MassTransit saga. Each incoming event is matched to an instance
 * by its ProcessId, moves that instance through the states declared below, and usually publishes
 * the event for the next step. Extension methods such as InitializeHardwareValidationForDevice and
 * StoreAndPushDetectedAudioInterruptions do the work for each step. The notifier is passed to
 * every TransitionTo, and the production context service is used wherever the device's sync state
 * changes. An event that arrives in a state with no handler for it gets MassTransit's default
 * handling for unhandled events.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Contracts.Requests;
using CalleTro.Matching.Core.Events;
using CalleTro.Matching.Extensions;
using CalleTro.Matching.Models.Extensions;
using MassTransit;

namespace CalleTro.Matching;

/// <summary>
/// One instance per device and matching process (correlated by the process id): hardware validation,
/// then audio-interruption detection; without interruptions the configuration is pushed at once,
/// with them the user pushes, pulls or skips. Status holds the name of the current state.
/// </summary>
public class MatchingStateMachine : MassTransitStateMachine<MatchingState>
{
    public MatchingStateMachine(ISscv2Notifier sscv2Notifier, IProductionContextService productionContextService)
    {
        // The current state's name is written to MatchingState.Status, so a status response built
        // from the saga shows it as text.
        InstanceState(x => x.Status);

        // Every event correlates on the message's ProcessId, so all messages of one process reach
        // one saga instance, and the id becomes that instance's CorrelationId.
        Event(() => HardwareValidationRequested, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => HardwareValidationCompleted, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => AudioInterruptionsDetected, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => NoAudioInterruptionDetected, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => PushConfigurationRequested, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => PullConfigurationRequested, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => SkipDeviceMatchingRequested, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => PushingConfigurationCompleted, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => PullingConfigurationCompleted, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => MatchingFailed, x => x.CorrelateById(context => context.Message.ProcessId));
        Event(() => MatchingStatusRequested, x => x.CorrelateById(context => context.Message.ProcessId));

        // Only HardwareValidationRequested can create an instance. The device is initialised and
        // the state changed before the validation activities are started.
        Initially(
            When(HardwareValidationRequested)
                .InitializeHardwareValidationForDevice()
                .TransitionTo(HardwareValidation, sscv2Notifier)
                .StartHardwareValidationActivities());

        // Completing hardware validation leads straight into audio-interruption detection; the
        // saga does not wait for the user here.
        During(HardwareValidation,
            When(HardwareValidationCompleted)
                .TransitionTo(AudioInterruptionDetection, sscv2Notifier)
                .StartDetectAudioInterruptionActivities());

        // When interruptions are found, they are stored on the saga before the transition, so a
        // later push request can read them from context.Saga.DetectedAudioInterruptions. When none
        // are found, a push event with a null list is published right away.
        During(AudioInterruptionDetection,
            When(AudioInterruptionsDetected)
                .StoreAndPushDetectedAudioInterruptions(sscv2Notifier)
                .TransitionTo(AudioInterruptionDetected, sscv2Notifier),
            When(NoAudioInterruptionDetected)
                .TransitionTo(PushingConfiguration, sscv2Notifier)
                .Publish(context => context.Message.ToProcessPushConfigurationEvent(null)));

        // Here the saga waits for the user. A push sends the interruptions stored earlier. A skip
        // marks the device sync-failed and ends in Skipped, where only status requests are still
        // handled.
        During(AudioInterruptionDetected,
            When(PushConfigurationRequested)
                .TransitionTo(PushingConfiguration, sscv2Notifier)
                .Publish(context => context.Message.ToProcessPushConfigurationEvent(context.Saga.DetectedAudioInterruptions)),
            When(PullConfigurationRequested)
                .TransitionTo(PullingConfiguration, sscv2Notifier)
                .Publish(context => context.Message.ToProcessPullConfigurationEvent()),
            When(SkipDeviceMatchingRequested)
                .ChangeDeviceStateToSyncFailed(sscv2Notifier, productionContextService)
                .TransitionTo(Skipped, sscv2Notifier));

        // Push and pull completions take the same path to Matched, so the end state does not show
        // which one the user chose.
        During(PushingConfiguration,
            When(PushingConfigurationCompleted)
                .ThenAsync(context => CommonConfigurationActions.RemoveSyncFailedStateIfNeeded(context, productionContextService))
                .TransitionTo(Matched, sscv2Notifier));

        During(PullingConfiguration,
            When(PullingConfigurationCompleted)
                .ThenAsync(context => CommonConfigurationActions.RemoveSyncFailedStateIfNeeded(context, productionContextService))
                .TransitionTo(Matched, sscv2Notifier));

        // Failure is handled in these four working states but not in AudioInterruptionDetected,
        // where the saga waits for the user. The state changes to Failed first, then the failure
        // data is stored and the device marked sync-failed, and then the error is processed.
        During(HardwareValidation, AudioInterruptionDetection, PushingConfiguration, PullingConfiguration,
            When(MatchingFailed)
                .TransitionTo(Failed, sscv2Notifier)
                .StoreDataAndChangeDeviceStateToSyncFailed(sscv2Notifier, productionContextService)
                .ProcessErrorMessage(sscv2Notifier));

        // Status requests are answered in every state of an existing instance with a MatchingState
        // built from the saga's current data, so callers can poll a running process.
        DuringAny(
            When(MatchingStatusRequested)
                .RespondAsync(context => context.Init<MatchingState>(context.Saga)));
    }

    /// <summary>
    /// These are the states used above. MassTransit assigns these properties itself when the
    /// machine is built, so they need no initialiser.
    /// </summary>
    public State HardwareValidation { get; private set; }
    public State AudioInterruptionDetection { get; private set; }
    public State AudioInterruptionDetected { get; private set; }
    public State PushingConfiguration { get; private set; }
    public State PullingConfiguration { get; private set; }
    public State Matched { get; private set; }
    public State Skipped { get; private set; }
    public State Failed { get; private set; }

    /// <summary>
    /// These are the events the saga consumes, each bound to its message type. Like the states,
    /// MassTransit fills these properties.
    /// </summary>
    public Event<HardwareValidationEvent> HardwareValidationRequested { get; private set; }
    public Event<HardwareValidationCompletedReceived> HardwareValidationCompleted { get; private set; }
    public Event<AudioInterruptionDetectedReceived> AudioInterruptionsDetected { get; private set; }
    public Event<NoAudioInterruptionDetectedEvent> NoAudioInterruptionDetected { get; private set; }
    public Event<PushConfigurationEvent> PushConfigurationRequested { get; private set; }
    public Event<PullConfigurationEvent> PullConfigurationRequested { get; private set; }
    public Event<SkipDeviceMatchingEvent> SkipDeviceMatchingRequested { get; private set; }
    public Event<PushingConfigurationCompletedReceived> PushingConfigurationCompleted { get; private set; }
    public Event<PullingConfigurationCompletedReceived> PullingConfigurationCompleted { get; private set; }
    public Event<MatchingFailedReceived> MatchingFailed { get; private set; }
    public Event<GetMatchingStatus> MatchingStatusRequested { get; private set; }
}
