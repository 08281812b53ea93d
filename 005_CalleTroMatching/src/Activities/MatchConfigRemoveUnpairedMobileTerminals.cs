/*
 * Checks one base station's stored configuration against the live device as a MassTransit
 * routing-slip step and removes mobile terminals the device no longer has. The step loads the base
 * station from the repository. It then fetches the device's pairable list and drops stored
 * pairable entries the device no longer reports. Next it fetches the device's mobile terminals,
 * and the comparison service marks which stored ones to remove. For those, it prunes audio links
 * and I/O, publishes a removal event, deletes the terminals and saves the base station once. Any
 * failed device call or failed deletion ends the step through ThrowError.
 */
namespace CalleTro.Matching.Activities;

using JetBrains.Annotations;
using Activities.ActivityArguments;
using Activities.ActivityLogs;
using Contracts.Responses;
using DeviceApiHub.Shared.Interfaces;
using DeviceApiHub.Contracts.Dtos;
using Interfaces;
using BuildingBlocks.Contracts.Enums;
using CalleTro.Contracts.Production;
using MassTransit;
using Microsoft.Extensions.Logging;

[UsedImplicitly]
public class MatchConfigRemoveUnpairedMobileTerminals : MatchingActivityBase<MatchingArguments, MatchingLog>
{
    private IMobileTerminalComparisonService _mobileTerminalComparisonService;
    private IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private IBus _busPublisher;
    /// <summary>
    /// Supplies the pipelines that wrap both device calls below, one typed per response payload.
    /// </summary>
    private IMatchingResilienceStrategy _resilienceStrategy;

    public MatchConfigRemoveUnpairedMobileTerminals(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository,
        IMobileTerminalComparisonService mobileTerminalComparisonService, IDeviceEventsNotificationSender deviceEventsNotificationSender, IBus busPublisher, 
        IMatchingResilienceStrategy matchingResilienceStrategy, ILogger<MatchConfigRemoveUnpairedMobileTerminals> logger) 
        : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        _mobileTerminalComparisonService = mobileTerminalComparisonService;
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _busPublisher = busPublisher;
        _resilienceStrategy = matchingResilienceStrategy;
    }

    protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        // The base helper throws when the record is missing, so the code below can rely on a
        // non-null base station.
        var productionBaseStation = await base.GetBaseStationFromDatabase(context, context.Arguments.DeviceId);
        var getBaseStationPairableMts = await _resilienceStrategy
            .PipelineForResponseResult<List<PairableDeviceDto>>()
            .ExecuteAsync(async token => await _deviceCommunicationAdapter.GetPairableMobileTerminals(productionBaseStation.IpAddress));
        // Fails when the error type is anything other than None or the payload is null; ThrowError
        // always throws, so Data is non-null afterwards.
        if (getBaseStationPairableMts is not
            { ErrorType: ErrorType.None, Data: not null })
        {
            ThrowError(context, "api_error_matching_cannot_get_pairable_mts_from_device", productionBaseStation.Id);
        }
        
        // Runs before the mobile terminal fetch and can write the base station to the repository
        // on its own, once per removed pairable entry.
        await RemovePairedMobileTerminalsFromPairable(productionBaseStation, getBaseStationPairableMts.Data);
        var getBaseStationMts = await _resilienceStrategy
            .PipelineForResponseResult<List<MobileTerminalDto>>()
            .ExecuteAsync(async token => await _deviceCommunicationAdapter.GetMobileTerminals(productionBaseStation.IpAddress));
        if (getBaseStationMts is not
            { ErrorType: ErrorType.None, Data: not null })
        {
            ThrowError(context, "api_error_matching_cannot_get_mobile_terminals_from_device", productionBaseStation.Id);
        }

        // Only results of type MobileTerminal with action Remove are kept, and their ObjectId is
        // taken as the terminal's MtUid, assumed non-null for these results.
        var audioInterruptionResults = _mobileTerminalComparisonService.Compare(productionBaseStation, getBaseStationMts.Data);
        var unpairedMobileTerminalUids = audioInterruptionResults
            .Where(x => x.Type == AudioInterruptionResultType.MobileTerminal && x.Action == AudioInterruptionActionType.Remove)
            .Select(x => x.ObjectId!.Value)
            .ToList();

        // With nothing to remove, the base station is neither changed nor saved here.
        if (unpairedMobileTerminalUids.Any())
        {
            // This query is deferred and runs inside RemoveUnusedAudioLinksAndIO while the list
            // still holds every terminal, so the removal call must come after it.
            var pairedMobileTerminals = productionBaseStation.MobileTerminals.Where(x => unpairedMobileTerminalUids.Contains(x.MtUid!.Value) is false);
            RemoveUnusedAudioLinksAndIO(productionBaseStation, pairedMobileTerminals);
            
            await RemoveUnpairedMobileTerminals(context, productionBaseStation, unpairedMobileTerminalUids);
            // A single save after all local removals, so the audio link pruning and the terminal
            // deletions are stored together.
            await _deviceApiHubRepository.UpdateBaseStation(productionBaseStation);
        }
        
        return Completed(context, string.Empty, productionBaseStation.Id);
    }

    /// <summary>
    /// Remove audio links and io that were used only by one mt, and use all of the rest.
    /// This may cause erroneous values, like removing an audio link that is used by a base station.
    /// But it will resolve itself later with checks  
    /// </summary>
    /// <param name="productionBaseStation"></param>
    /// <param name="pairedMobileTerminals"></param>
    private static void RemoveUnusedAudioLinksAndIO(BaseStationDto productionBaseStation,
        IEnumerable<MobileTerminalDto> pairedMobileTerminals)
    {
        // Deferred as well, so every Contains call below enumerates the paired terminals again.
        // Example: terminals with IEM/MIC links 1/2 and 1/3 give {1, 2, 3}; an audio link with
        // Index 4 is removed, and an input pointing to 4 gets -1.
        var usedAudioLinks = pairedMobileTerminals
            .SelectMany(x => new[] { x.IemAudiolinkId, x.MicAudiolinkId })
            .Distinct();
        productionBaseStation.AudioLinks.RemoveAll(x => usedAudioLinks.Contains(x.Index) is false);
        productionBaseStation.AudioInputs.ForEach(x =>
        {
            if (usedAudioLinks.Contains(x.IemAudioLink) is false)
            {
                x.IemAudioLink = -1;
            }
        });
        productionBaseStation.AudioOutputs.ForEach(x =>
        {
            if (usedAudioLinks.Contains(x.MicAudioLink) is false)
            {
                x.MicAudioLink = -1;
            }
        });
    }

    private async Task RemovePairedMobileTerminalsFromPairable(BaseStationDto baseStation,
        IEnumerable<PairableDeviceDto> pairableMobileTerminals)
    {
        // Uids the device currently reports as pairable.
        var pairableIds = pairableMobileTerminals
            .Select(x => x.Uid)
            .ToList();
        // Stored pairable entries whose uid the device no longer lists; materialised so the loop
        // can remove from PairableDevices while it iterates.
        var pairedMobileTerminalIds = baseStation.PairableDevices
            .Where(x => pairableIds.Contains(x.Uid) is false)
            .Select(x => x.Uid)
            .ToList();

        foreach (var mtUid in pairedMobileTerminalIds)
        {
            // The save and the notification happen only when the removal reports Delete; any other
            // outcome leaves the entry and sends nothing.
            if (baseStation.RemovePairableMt(mtUid) == BaseStationDto.OperationType.Delete)
            {
                await _deviceApiHubRepository.UpdateBaseStation(baseStation);
                await _deviceEventsNotificationSender.PairableMtRemoved(baseStation, mtUid);
            }
        }
    }

    private async Task RemoveUnpairedMobileTerminals(ExecuteContext<MatchingArguments> context, BaseStationDto baseStation,
        IEnumerable<int> mtUids)
    {
        // Maps each uid to its MobileTerminalId before any removal, because the terminals leave
        // the list below; Single throws if a uid matches no terminal or more than one.
        var mtIds = mtUids
            .Select(x => baseStation.MobileTerminals.Single(y => y.MtUid == x).MobileTerminalId)
            .ToList();

        var notification = new ProductionRemoveMobileTerminalsEvent(baseStation.ProductionId, baseStation.Id, mtIds);
        
        // The event is published before the terminals are removed locally and before the caller
        // saves the base station.
        await _busPublisher.Publish(notification);
        
        foreach (var mtUid in mtUids)
        {
            // Uids no longer present are skipped; SingleOrDefault still throws if two terminals
            // share a uid.
            if (baseStation.MobileTerminals.SingleOrDefault(x => x.MtUid == mtUid) is null)
            {
                continue;
            }
            
            var (deletedMobileTerminal, operationType) = baseStation.RemoveMobileTerminal(mtUid);
            // Any result other than Delete aborts the activity with a RoutingSlipException.
            if (operationType != BaseStationDto.OperationType.Delete)
            {
                ThrowError(context, "api_error_matching_cannot_delete_mobile_terminal", baseStation.Id);
            }

            // Sends -1 as the id when the removal returned no terminal.
            await _deviceEventsNotificationSender.MobileTerminalsDeleted(baseStation, deletedMobileTerminal?.MobileTerminalId ?? -1);
        }
    }
}
