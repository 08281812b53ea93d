/*
 * Pulls a base station's configuration from the physical device into the production. It loads the
 * stored base station for the argument DeviceId, reads the live configuration from the device at
 * the stored IP address, and removes orphaned audio links. It then saves the device's data under
 * the stored record's Id and ProductionId. The activity completes with the stored base station's
 * Id.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Requests;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities.PullConfig;

public class PullConfig : MatchingActivityBase<MatchingArguments, MatchingLog>
{
    private readonly IOrphanedAudioLinksService _orphanedAudioLinksService;

    public PullConfig(
        IDeviceCommunicationAdapter deviceCommunicationAdapter,
        IDeviceApiHubRepository deviceApiHubRepository,
        IOrphanedAudioLinksService orphanedAudioLinksService,
        ILogger<PullConfig> logger)
        : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _deviceApiHubRepository = deviceApiHubRepository;
        _orphanedAudioLinksService = orphanedAudioLinksService;
    }

    protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

        var ipAddress = productionBaseStation.IpAddress;
        // The device is reached through the IP address kept in the database record, not through
        // DeviceId.
        var baseStationResult = await _deviceCommunicationAdapter.GetBaseStation(ipAddress);
        var baseStation = baseStationResult.Data;
        if (baseStation is null)
        {
            // When the device returns no data, the error key is reported together with the stored
            // base station Id.
            ThrowError(context, "api_error_matching_cannot_get_basestation_data_from_device", productionBaseStation.Id);
        }
        
        // This runs before the database update, using the device's address and configuration.
        await _orphanedAudioLinksService.DeleteOrphanedAudioLinksIfNeeded(ipAddress, baseStation!);
        
        // The device's configuration replaces the production's record of this base station.
        baseStation!.Id = productionBaseStation.Id;
        // Copying Id and ProductionId from the stored record makes the update apply to that record
        // rather than to identifiers reported by the device.
        baseStation.ProductionId = productionBaseStation.ProductionId;
        await _deviceApiHubRepository.UpdateBaseStation(baseStation!);
        
        return Completed(context, productionDeviceId: productionBaseStation?.Id);//get prod id to complete response
    }
}
