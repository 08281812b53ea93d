/*
 * Pushes configuration to a base station through a seven-activity routing slip and reports the
 * result. A start message yields a slip that pushes station settings, antenna bindings, RF
 * channels, removes unpaired mobile terminals, then pushes audio links, mobile terminals and audio
 * IO, with ids, IP address and the message's detected audio interruptions as variables. On
 * completion or fault, the device's usage mark is unset by IP address unless the production's solo
 * control flag is true, before the completion or failure event is published.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Matching.Activities;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.PushConfig;
using CalleTro.Matching.Core.Events;
using CalleTro.Matching.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Production.Shared.Contracts;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Consumers;

public class ProcessPushConfigurationConsumer : MatchingProcessConsumer<ProcessPushConfigurationEvent>,
    IConsumer<RoutingSlipCompleted>, IConsumer<RoutingSlipFaulted>
{
    private readonly ICalleTroEndpointNameFormatter _nameFormatter;
    /// <summary>
    /// Used only to unset the usage mark of the single device after the slip ends.
    /// </summary>
    private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
    /// <summary>
    /// Source of the per-production solo control flag that decides whether the usage mark is unset
    /// here.
    /// </summary>
    private readonly IStageProductionView _stageProductionView;

    public ProcessPushConfigurationConsumer(ILogger<ProcessPushConfigurationConsumer> logger,
        IDeviceApiHubRepository deviceApiHubRepository,
        ICalleTroEndpointNameFormatter nameFormatter,
        IUsageMarkCommunicationService usageMarkCommunicationService, 
        IStageProductionView stageProductionView ) : base(logger, deviceApiHubRepository)
    {
        _nameFormatter = nameFormatter;
        _usageMarkCommunicationService = usageMarkCommunicationService;
        _stageProductionView = stageProductionView;
    }
    
    protected override async Task OnCompleted(ConsumeContext<RoutingSlipCompleted> context)
    {
        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;
        // A missing IpAddress becomes an empty string, which is passed as is to the unset call and
        // the event.
        var ipAddress = context.GetVariable("IpAddress", (string?)null) ?? string.Empty;

        // Any result other than true leads to unsetting. Because this runs before Publish, an
        // exception here means no completion event is sent.
        if (await _stageProductionView.GetStageProductionSoloControlFlag(productionId) != true) { // if flag is true, external used to update usage mark
            await _usageMarkCommunicationService.UnsetUsageMarkSingleDevice(ipAddress);
        }
        await context.Publish<PushingConfigurationCompletedReceived>(new
        {
            ProcessId = processId,
            DeviceId = deviceId,
            ProductionId = productionId,
            IpAddress = ipAddress
        });
    }

    protected override async Task OnFaulted(ConsumeContext<RoutingSlipFaulted> context)
    {
        if (!MessageIsFromCurrentRoutingSlip(context.Message.Variables))
        {
            return;
        }

        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;
        // Read here for the unset call; the failure event does not include the address.
        var ipAddress = context.GetVariable("IpAddress", (string?)null) ?? string.Empty;
        
        // Same rule as on completion; a failure here propagates and MatchingFailedReceived is not
        // published.
        if (await _stageProductionView.GetStageProductionSoloControlFlag(productionId) != true) { // if flag is true, external used to update usage mark
            await _usageMarkCommunicationService.UnsetUsageMarkSingleDevice(ipAddress);
        }

        // The fixed error key names the push stage; exception details of every faulted activity
        // are attached.
        var faultedMessage = new MatchingFailedReceived(
            processId, productionId, deviceId, "api_error_matching_push_configuration_failed",
            context.Message.ActivityExceptions.Select(x => x.ExceptionInfo).ToList());
        
        await context.Publish(faultedMessage);
    }

    protected override RoutingSlip BuildRoutingSlip(ConsumeContext<ProcessPushConfigurationEvent> context,
        DeviceApiHub.Contracts.Dtos.BaseStationDto deviceDto)
    {
        var workflow = new RoutingSlipBuilder(NewId.NextGuid());

        // Order matters because activities execute in the order they are added: the station,
        // antenna and RF settings go first, unpaired terminals are removed, then links, terminals
        // and audio IO follow.
        workflow.AddActivity("PushConfigBaseStation",
            _nameFormatter.GetExecuteEndpointUri<PushConfigBaseStation, MatchingArguments>());
        
        workflow.AddActivity("PushConfigAntennaBindings",
            _nameFormatter.GetExecuteEndpointUri<PushConfigAntennaBindings, MatchingArguments>());
        
        workflow.AddActivity("PushConfigRfChannels",
            _nameFormatter.GetExecuteEndpointUri<PushConfigRfChannels, MatchingArguments>());

        workflow.AddActivity("MatchConfigRemoveUnpairedMobileTerminals",
            _nameFormatter.GetExecuteEndpointUri<MatchConfigRemoveUnpairedMobileTerminals, MatchingArguments>());
        
        workflow.AddActivity("PushConfigAudioLinks",
            _nameFormatter.GetExecuteEndpointUri<PushConfigAudioLinks, MatchingArguments>());
        
        workflow.AddActivity("PushConfigMobileTerminals",
            _nameFormatter.GetExecuteEndpointUri<PushConfigMobileTerminals,MatchingArguments>());
        
        workflow.AddActivity("PushConfigAudioIO",
            _nameFormatter.GetExecuteEndpointUri<PushConfigAudioIO,MatchingArguments>());

        workflow.AddVariable("ProcessId", context.Message.ProcessId);
        workflow.AddVariable("ProductionId", deviceDto.ProductionId);
        workflow.AddVariable("DeviceId", deviceDto.Id);
        workflow.AddVariable("IpAddress", deviceDto.IpAddress);
        // Passes the audio interruptions detected earlier from the start message on to the
        // activities as a slip variable.
        workflow.AddVariable("DetectedAudioInterruptions", context.Message.DetectedAudioInterruptions);
        // Must equal this class's name so the base class accepts this slip's completion and fault
        // events.
        workflow.AddVariable("RoutingSlip", nameof(ProcessPushConfigurationConsumer));

        return workflow.Build();
    }
}
