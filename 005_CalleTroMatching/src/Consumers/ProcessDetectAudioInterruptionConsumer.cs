/*
 * Runs audio interruption detection for a device as a one-activity routing slip and turns the
 * slip's outcome into events. Handling a start message builds a slip with the
 * DetectAudioInterruption activity and the process, production and device ids. When the slip
 * completes, its Results list decides the event: AudioInterruptionDetectedReceived if the list
 * holds entries, otherwise NoAudioInterruptionDetectedEvent. A faulted slip becomes a
 * MatchingFailedReceived carrying a fixed error key and the activities' exception details.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Core.Events;
using CalleTro.Matching.Interfaces;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Consumers;

public class ProcessDetectAudioInterruptionConsumer : MatchingProcessConsumer<StartDetectAudioInterruptionActivities>,
    IConsumer<RoutingSlipCompleted>, IConsumer<RoutingSlipFaulted>
{
    private readonly ICalleTroEndpointNameFormatter _nameFormatter;
    
    public ProcessDetectAudioInterruptionConsumer(ILogger<ProcessDetectAudioInterruptionConsumer> logger,
        IDeviceApiHubRepository deviceApiHubRepository, ICalleTroEndpointNameFormatter nameFormatter) : 
        base(logger, deviceApiHubRepository)
    {
        _nameFormatter = nameFormatter;
    }

    protected override async Task OnCompleted(ConsumeContext<RoutingSlipCompleted> context)
    {
        // GetVariable returns a nullable value here, so .Value throws if the slip lacks the
        // variable; BuildRoutingSlip always adds all three ids.
        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;
        // Results is not added when the slip is built, so it exists only if an activity set it;
        // otherwise the null default applies.
        var detectedAudioInterruptions = context.GetVariable<List<AudioInterruptionResult>>("Results", null);

        // Null and empty lists are treated alike: an empty list falls through and publishes
        // NoAudioInterruptionDetectedEvent.
        if (detectedAudioInterruptions is not null && detectedAudioInterruptions.Count != 0)
        {
            var message = new AudioInterruptionDetectedReceived
            {
                DeviceId = deviceId,
                ProcessId = processId,
                ProductionId = productionId,
                Results = detectedAudioInterruptions
            };
            await context.Publish(message);

            return;
        }

        // MassTransit builds the event from the anonymous object by matching property names, so
        // these names must match the event's properties.
        await context.Publish<NoAudioInterruptionDetectedEvent>(new
        {
            ProcessId = processId,
            ProductionId = productionId,
            DeviceId = deviceId
        });
    }

    protected override async Task OnFaulted(ConsumeContext<RoutingSlipFaulted> context)
    {
        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;

        // The error key marks this stage as the failure source; exception details of every faulted
        // activity are collected into the list.
        var faultedMessage = new MatchingFailedReceived(
            processId, productionId, deviceId, "api_error_matching_audio_interruption_detection_failed",
            context.Message.ActivityExceptions.Select(x => x.ExceptionInfo).ToList());
        await context.Publish(faultedMessage);
    }

    protected override RoutingSlip BuildRoutingSlip(ConsumeContext<StartDetectAudioInterruptionActivities> context, 
        DeviceApiHub.Contracts.Dtos.BaseStationDto deviceDto)
    {
        var workflow = new RoutingSlipBuilder(NewId.NextGuid());

        workflow.AddActivity("DetectAudioInterruption",
            _nameFormatter.GetExecuteEndpointUri<DetectAudioInterruption, MatchingArguments>());

        workflow.AddVariable("ProcessId", context.Message.ProcessId);
        // ProductionId and DeviceId come from the loaded base station, not from the start message;
        // only ProcessId is taken from the message.
        workflow.AddVariable("ProductionId", deviceDto.ProductionId);
        workflow.AddVariable("DeviceId", deviceDto.Id);
        // Tag checked by MessageIsFromCurrentRoutingSlip in the base class; nameof keeps it equal
        // to this class's runtime name.
        workflow.AddVariable("RoutingSlip", nameof(ProcessDetectAudioInterruptionConsumer));

        return workflow.Build();
    }
}
