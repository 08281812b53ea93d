/*
 * Provides the hardware validation steps of the matching state machine. One step copies the
 * production and device identifiers from the incoming event onto the saga instance. The other
 * publishes a start command built from the same event's values.
 */
using CalleTro.Matching.Core.Events;
using MassTransit;

namespace CalleTro.Matching.Extensions;

public static class HardwareValidationExtensions
{
    public static EventActivityBinder<MatchingState, HardwareValidationEvent> InitializeHardwareValidationForDevice(
        this EventActivityBinder<MatchingState, HardwareValidationEvent> binder)
    {
        return binder.Then(context =>
        {
            context.Saga.ProductionId = context.Message.ProductionId;
            context.Saga.DeviceId = context.Message.DeviceId;
        });
    }

    public static EventActivityBinder<MatchingState, HardwareValidationEvent> StartHardwareValidationActivities(
        this EventActivityBinder<MatchingState, HardwareValidationEvent> binder)
    {
        return binder.PublishAsync(context => context.Init<StartHardwareValidationEvent>(context.Message));
    }
}
