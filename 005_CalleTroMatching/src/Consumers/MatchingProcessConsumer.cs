/*
 * Shared base for the matching-stage consumers: on a start message it logs the ids, loads the base
 * station for the message's DeviceId, has the subclass build a routing slip from the message and
 * the station, and executes that slip. Completion and fault events of slips come back through the
 * other two Consume overloads, which subclasses expose by declaring
 * IConsumer<RoutingSlipCompleted> and IConsumer<RoutingSlipFaulted>. These overloads pass an event
 * on only when its RoutingSlip variable names the receiving class.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Core.Events;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Consumers;

public abstract class MatchingProcessConsumer<TMessage>(
    ILogger logger,
    IDeviceApiHubRepository deviceApiHubRepository) : IConsumer<TMessage>
    where TMessage : MatchingDetails
{
    public async Task Consume(ConsumeContext<TMessage> context)
    {
        logger.LogInformation("Processing {Message}: {ProcessId}, ProductionId: {ProductionId}, DeviceId: {DeviceId}",
            typeof(TMessage).Name, context.Message.ProcessId, context.Message.ProductionId, context.Message.DeviceId);

        var deviceDto = await deviceApiHubRepository.GetBaseStation(context.Message.DeviceId);

        // A missing station throws out of Consume, so no routing slip is built or executed for
        // this message.
        ArgumentNullException.ThrowIfNull(deviceDto, nameof(deviceDto));
        var routingSlip = BuildRoutingSlip(context, deviceDto);

        await context.Execute(routingSlip).ConfigureAwait(false);
    }
    
    public async Task Consume(ConsumeContext<RoutingSlipCompleted> context)
    {
        if (!MessageIsFromCurrentRoutingSlip(context.Message.Variables))
        {
            return;
        }

        await OnCompleted(context);
    }

    public async Task Consume(ConsumeContext<RoutingSlipFaulted> context)
    {
        if (!MessageIsFromCurrentRoutingSlip(context.Message.Variables))
        {
            return;
        }

        await OnFaulted(context);
    }

    /// <summary>
    /// Matches only when the variable is a string equal to the runtime class name; for example, a
    /// completed slip tagged ProcessPullConfigurationConsumer is ignored by
    /// ProcessHardwareValidationConsumer. Subclasses must therefore store nameof(their own class)
    /// when building the slip.
    /// </summary>
    protected virtual bool MessageIsFromCurrentRoutingSlip(IDictionary<string, object> variables)
    {
        return variables.TryGetValue("RoutingSlip", out var routingSlipType) && routingSlipType as string == GetType().Name;
    }

    protected abstract Task OnCompleted(ConsumeContext<RoutingSlipCompleted> context);
    protected abstract Task OnFaulted(ConsumeContext<RoutingSlipFaulted> context);
    protected abstract RoutingSlip BuildRoutingSlip(ConsumeContext<TMessage> context,
        DeviceApiHub.Contracts.Dtos.BaseStationDto deviceDto);
}
