/*
 * Removes audio links that the base station dto reports as orphaned from the device at the given
 * IP. It then reloads the device's audio links into the dto so that the dto matches the device.
 * Nothing is sent to the device when no link is orphaned.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    public class OrphanedAudioLinksService : IOrphanedAudioLinksService
    {
        private readonly ILogger<OrphanedAudioLinksService> _logger;
        private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

        public OrphanedAudioLinksService(
            ILogger<OrphanedAudioLinksService> logger,
            IDeviceCommunicationAdapter deviceCommunicationAdapter)
        {
            _logger = logger;
            _deviceCommunicationAdapter = deviceCommunicationAdapter;
        }

        public async Task DeleteOrphanedAudioLinksIfNeeded(string ipAddress, BaseStationDto baseStation)
        {
            var orphanedAudioLinks = baseStation.GetOrphanedAudioLinks();
            if (!orphanedAudioLinks.Any()) { return; }

            _logger.LogDebug("BaseStation pull configuration: " +
                "BaseStation {BaseStationId} has orphaned audio links {OrphanedAudioLinks}", baseStation.Id, orphanedAudioLinks.Select(al => al.Index).ToList());

            // Deletions run one at a time; a failure is only recorded, so the remaining links are
            // still attempted.
            var success = true;
            foreach (var audioLink in orphanedAudioLinks)
            {
                var deleteResult = await _deviceCommunicationAdapter.DeleteAudioLink(ipAddress, audioLink.Index);
                if (deleteResult.ErrorType != ErrorType.None)
                {
                    success = false;
                }
            }
            // Logs once, listing every orphaned index rather than only the ones that failed.
            if (!success)
            {
                _logger.LogError("BaseStation pull configuration: BaseStation {BaseStationId} " +
                    "failed to delete orphaned audio links {OrphanedAudioLinks}", baseStation.Id, orphanedAudioLinks.Select(al => al.Index).ToList());
            }

            // The links are read again even after failed deletions; if this read fails, the dto
            // keeps its old list.
            var audioLinksResult = await _deviceCommunicationAdapter.GetAudioLinks(ipAddress);
            if (audioLinksResult.ErrorType != ErrorType.None)
            {
                _logger.LogError("BaseStation pull configuration: BaseStation {BaseStationId} " +
                    "failed to get audio links after deleting orphaned audio links", baseStation.Id);
                return;
            }

            // A null payload becomes an empty list.
            baseStation.AudioLinks = audioLinksResult.Data ?? [];
        }
    }
}
