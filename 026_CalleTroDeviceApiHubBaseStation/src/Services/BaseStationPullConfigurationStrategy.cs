/*
 * Builds a stored base station record from the device's current state. Configure reads the device
 * through the adapter, lets the orphan service delete stray audio links, resets every terminal
 * that has a uid and both RF channels to defaults on the device, enables RF channels bound to
 * antennas in the DTO, inserts it through the repository, and publishes a NewDeviceAddedEvent. The
 * record written to the database is the snapshot read at the start and is not read again after the
 * device updates.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Contracts.BaseStation;
using MassTransit;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    /// <summary>
    /// Pull configuration strategy.
    /// </summary>
    public class BaseStationPullConfigurationStrategy : IBaseStationConfigurationStrategy
    {
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;
        private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
        private readonly IOrphanedAudioLinksService _orphanedAudioLinksService;
        private readonly IBus _busPublisher;
        private readonly ILogger<BaseStationPullConfigurationStrategy> _logger;

        public BaseStationPullConfigurationStrategy(IDeviceApiHubRepository deviceApiHubRepository, IDeviceCommunicationAdapter deviceCommunicationAdapter, IOrphanedAudioLinksService orphanedAudioLinksService, IBus busPublisher, ILogger<BaseStationPullConfigurationStrategy> logger)
        {
            _deviceApiHubRepository = deviceApiHubRepository;
            _deviceCommunicationAdapter = deviceCommunicationAdapter;
            _orphanedAudioLinksService = orphanedAudioLinksService;
            _busPublisher = busPublisher;
            _logger = logger;
        }

        /// <summary>
        /// Returns a failure key when the device cannot be read or the insert returns 0. Otherwise
        /// it returns the DTO with ProductionId and Id set. The event is published only after a
        /// successful insert, because it needs the new id.
        /// </summary>
        public async Task<ResponseResult<BaseStationDto>> Configure(string ipAddress, int productionId)
        {
            ResponseResult<BaseStationDto> result = await _deviceCommunicationAdapter.GetBaseStation(ipAddress);
            BaseStationDto? baseStation = result.Data;

            // Only Data is checked, so an error result that still carries data continues.
            if (baseStation == null)
            {
                return ResponseResult.Fail<BaseStationDto>("api_error_basestation_cannot_connect_with_device");
            }

            await _orphanedAudioLinksService.DeleteOrphanedAudioLinksIfNeeded(ipAddress, baseStation);

            await SetDefaultValueMobileTerminals(ipAddress, baseStation.MobileTerminals);
            // Results of the RF channel updates are discarded, so failures there do not stop
            // configuration.
            await SetDefaultValueRfChannels(ipAddress);

            baseStation.ProductionId = productionId;

            // Enabling is done on the DTO before the insert so that the stored record includes it.
            // ToList collects the identifiers before EnableRfChannel is applied to each one.
            baseStation.GetRfChannelIdentifiersBoundToAntennas().ToList().ForEach(rfChannel => baseStation.EnableRfChannel(rfChannel.RfChannelId));

            int addBaseStationResult = await _deviceApiHubRepository.AddBaseStation(baseStation);

            // 0 is treated as a failed insert; any other value is taken as the new base station
            // id.
            if (addBaseStationResult == 0)
            {
                return ResponseResult.Fail<BaseStationDto>("api_error_basestation_was_not_created_in_db");
            }

            baseStation.Id = addBaseStationResult;

            // The event carries database MobileTerminalIds, not MtUids.
            int[] baseStationMts = baseStation.MobileTerminals.Select(mt => mt.MobileTerminalId).ToArray();

            _logger.LogDebug("BaseStationPullConfigurationStrategy.Configure: BaseStation {BaseStationId} added to production {ProductionId} with mts {Mts}", addBaseStationResult, productionId, baseStationMts.ToList());

            await _busPublisher.Publish(new NewDeviceAddedEvent(productionId, addBaseStationResult, baseStation.DeviceModel, baseStationMts));

            return ResponseResult.Ok(baseStation);
        }

        /// <summary>
        /// A null or empty list returns at once, and terminals without an MtUid are skipped. Each
        /// failed update is logged and the loop goes on, so one failing terminal does not stop the
        /// others.
        /// </summary>
        private async Task SetDefaultValueMobileTerminals(string ipAddress, List<MobileTerminalDto> mobileTerminals)
        {
            if (mobileTerminals is null || mobileTerminals.Count == 0)
            {
                return;
            }

            foreach (int mtUid in mobileTerminals.Where(mt => mt.MtUid.HasValue).Select(mt => mt.MtUid!.Value))
            {
                MobileTerminalUpdate mobileTerminalUpdate = new(mtUid);
                mobileTerminalUpdate.SetDefaultValues();

                ResponseResult<bool> result = await _deviceCommunicationAdapter.UpdateMobileTerminal(ipAddress, mtUid, mobileTerminalUpdate);

                if (result.ErrorType != ErrorType.None)
                {
                    _logger.LogError("Error while updating default value for MT uid: {MtUid}, {HttpError}, {Message}", mtUid, result.HttpError, result.Message);
                }
            }
        }

        /// <summary>
        /// RfChannel0 is updated and then RfChannel1, each with only its identifier set and the
        /// other fields null. Neither result is checked.
        /// </summary>
        private async Task SetDefaultValueRfChannels(string ipAddress)
        {
            RfChannelUpdate rfChannel0Update = new(RfChannelIdentifier.RfChannel0, null, null);

            await _deviceCommunicationAdapter.UpdateRfChannel(ipAddress, RfChannelIdentifier.RfChannel0, rfChannel0Update);

            RfChannelUpdate rfChannel1Update = new(RfChannelIdentifier.RfChannel1, null, null);

            await _deviceCommunicationAdapter.UpdateRfChannel(ipAddress, RfChannelIdentifier.RfChannel1, rfChannel1Update);
        }
    }
}
