/*
 * Pulls configuration from a base station through a two-activity routing slip and reports the
 * result. A start message yields a slip that runs PullConfig and then
 * MatchConfigRemoveUnpairedMobileTerminals, with the process id and the station's production id,
 * device id and IP address as variables. Completion publishes
 * PullingConfigurationCompletedReceived including the IP address, and a fault publishes
 * MatchingFailedReceived with a pull-configuration error key and the activities' exception
 * details.
 */
using CalleTro.Matching.Core.Events;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.PullConfig;
using CalleTro.Matching.Interfaces;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Consumers;

public class ProcessPullConfigurationConsumer : MatchingProcessConsumer<ProcessPullConfigurationEvent>,
    IConsumer<RoutingSlipCompleted>, IConsumer<RoutingSlipFaulted>
{
    private readonly ICalleTroEndpointNameFormatter _nameFormatter;
    
    public ProcessPullConfigurationConsumer(ILogger<ProcessPullConfigurationConsumer> logger,
        IDeviceApiHubRepository deviceApiHubRepository, ICalleTroEndpointNameFormatter nameFormatter) : 
        base(logger, deviceApiHubRepository)
    {
        _nameFormatter = nameFormatter;
    }

    protected override async Task OnCompleted(ConsumeContext<RoutingSlipCompleted> context)
    {
        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;
        // A missing or null IpAddress variable is published as an empty string instead of null.
        var ipAddress = context.GetVariable("IpAddress", (string?)null) ?? string.Empty;
        
        await context.Publish<PullingConfigurationCompletedReceived>(new
        {
            ProcessId = processId,
            ProductionId = productionId,
            DeviceId = deviceId,
            IpAddress = ipAddress
        });
    }

    protected override async Task OnFaulted(ConsumeContext<RoutingSlipFaulted> context)
    {
        var processId = context.GetVariable<Guid>("ProcessId").Value;
        var productionId = context.GetVariable<int>("ProductionId").Value;
        var deviceId = context.GetVariable<int>("DeviceId").Value;
        
        // Unlike completion, the fault event carries no IP address, only the ids, error key and
        // activity exception details.
        var faultedMessage = new MatchingFailedReceived(processId, productionId, deviceId, "api_error_matching_pull_configuration_failed",
            context.Message.ActivityExceptions.Select(x => x.ExceptionInfo).ToList());
        
        await context.Publish(faultedMessage);
    }

    protected override RoutingSlip BuildRoutingSlip(ConsumeContext<ProcessPullConfigurationEvent> context,
        DeviceApiHub.Contracts.Dtos.BaseStationDto deviceDto)
    {
        var workflow = new RoutingSlipBuilder(NewId.NextGuid());

        // Activities run in the order they are added, so the configuration is pulled before
        // unpaired mobile terminals are removed.
        workflow.AddActivity("PullConfig",
            _nameFormatter.GetExecuteEndpointUri<Activities.PullConfig.PullConfig, MatchingArguments>());
        
        workflow.AddActivity("MatchConfigRemoveUnpairedMobileTerminals",
            _nameFormatter.GetExecuteEndpointUri<MatchConfigRemoveUnpairedMobileTerminals, MatchingArguments>());

        workflow.AddVariable("ProcessId", context.Message.ProcessId);
        workflow.AddVariable("ProductionId", deviceDto.ProductionId);
        workflow.AddVariable("DeviceId", deviceDto.Id);
        // Stored so the completion handler can publish it without loading the station again.
        workflow.AddVariable("IpAddress", deviceDto.IpAddress);
        // Must equal this class's name for the base-class routing slip filter to accept this
        // slip's events.
        workflow.AddVariable("RoutingSlip", nameof(ProcessPullConfigurationConsumer));

        return workflow.Build();
    }
}
