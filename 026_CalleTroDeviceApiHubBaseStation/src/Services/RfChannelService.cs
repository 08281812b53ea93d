/*
 * Changes and removes RF channels of a base station held in the repository. An update finds the
 * channel, applies the new values to the loaded dto and forwards the update to the device. Removal
 * marks the channel disabled and saves that, resets antenna ports bound to it and sends a reset to
 * the device. It then deletes the audio links of mobile terminals on that channel and publishes an
 * event removing those terminals from the production. Lookup, binding-reset and device errors end
 * a call early.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using MassTransit;
using CalleTro.BuildingBlocks.Application.Factories;
using CalleTro.Contracts.Production;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    public class RfChannelService : IRfChannelService
    {
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;
        private readonly IErrorsFactory _errorsFactory;
        private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
        private readonly IAntennaPortService _antennaPortService;
        private readonly IBus _busPublisher;
        private readonly IEventsFactory _eventsFactory;

        public RfChannelService(
            IDeviceApiHubRepository deviceApiHubRepository,
            IErrorsFactory errorsFactory,
            IDeviceCommunicationAdapter deviceCommunicationAdapter,
            IAntennaPortService antennaPortService,
            IBus busPublisher,
            IEventsFactory eventsFactory)
        {
            _deviceApiHubRepository = deviceApiHubRepository;
            _errorsFactory = errorsFactory;
            _deviceCommunicationAdapter = deviceCommunicationAdapter;
            _antennaPortService = antennaPortService;
            _busPublisher = busPublisher;
            _eventsFactory = eventsFactory;
        }

        /// <summary>
        /// Update rfChannel for base station
        /// </summary>
        public async Task<ResponseResult<bool>> UpdateRfChannel(int baseStationId, RfChannelUpdate rfChannelUpdate, bool? isEnabled)
        {            
            var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStation == null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }
            
            // Matches on the channel number inside the identifier; no match gives an
            // RF-channel-not-found error.
            var rfChannel = baseStation.RfChannels.Find(rf => rf.Id.RfChannelId == rfChannelUpdate.RfChannelId);
            if (rfChannel == null)
            {
                return _errorsFactory.RfChannelNotFound<bool>(rfChannelUpdate.RfChannelId);
            }

            // Frequency arrives in kHz and is divided by 1000, so 470000 becomes 470; null stays
            // null. The startup RF state is kept from the stored channel.
            var updatedRfChannel = new RfChannel(
                    rfChannelUpdate.RfChannelId,
                    rfChannelUpdate.TxPower,
                    rfChannelUpdate.FrequencyInkHz == null ? null: rfChannelUpdate.FrequencyInkHz / 1000,
                    rfChannelUpdate.BandwidthMode,
                    rfChannelUpdate.RfMute,
                    rfChannel.RfStateOnStartUp,
                    null);
            
            // Changes the loaded dto before the device call, whatever that call returns.
            rfChannel.Update(updatedRfChannel);

            return await _deviceCommunicationAdapter.UpdateRfChannel(baseStation.IpAddress, rfChannelUpdate.RfChannelId, rfChannelUpdate);
        }

        /// <summary>
        /// Update rfChannel for base station and set is enabled to false from true
        /// </summary>
        public async Task<ResponseResult<bool>> RemoveRfChannel(int baseStationId,RfChannelIdentifier rfChannelId)
        {
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStationDto == null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }
            var rfChannelDto = baseStationDto.RfChannels.Find(x => x.Id.RfChannelId == rfChannelId.RfChannelId);
            if (rfChannelDto == null)
            {
                return _errorsFactory.RfChannelNotFound<bool>(rfChannelId.RfChannelId);
            }

            // Only an explicit false counts as removed; a null IsEnabled is treated as still
            // enabled.
            if (rfChannelDto.IsEnabled.HasValue && !rfChannelDto.IsEnabled.Value)
            {
                return _errorsFactory.RfChannelIsRemoved<bool>(rfChannelDto.Id.RfChannelId);
            }

            rfChannelDto.DisableRfChannel();
            // The disabled state is saved before any device call, so it stays saved if a later
            // step fails.
            await _deviceApiHubRepository.UpdateBaseStation(baseStationDto);
            
            // Only each port's first binding is compared with the channel number; the first
            // failing reset returns at once, and later ports are not reset.
            foreach (var ap in baseStationDto.AntennaPorts.Where(x=>x.Bindings.Count != 0 && x.Bindings[0].Binding!.Value == rfChannelId.RfChannelId))
            {
                var resultResetBinding = await _antennaPortService.ResetBinding(baseStationId, ap.Id);
                if (resultResetBinding.ErrorType != ErrorType.None)
                {
                    return resultResetBinding;
                }
            }

            // Resets the channel on the device with the default frequency constant and true,
            // leaving the other fields null.
            var rfChannelUpdate = new RfChannelUpdate(rfChannelId.RfChannelId, null, RfChannel.DefaultRfChannelFrequency, null, true, null);

            var rfResult = await _deviceCommunicationAdapter.UpdateRfChannel(baseStationDto.IpAddress, rfChannelId.RfChannelId, rfChannelUpdate);
            if (rfResult.ErrorType != ErrorType.None)
            {
                return rfResult;
            }

            // Terminals still assigned to the removed channel lose their audio links and are
            // removed from the production; when there are none, no event is published.
            var mobileTerminalsToRemove = baseStationDto.MobileTerminals.Where(x => x.RfChannel == rfChannelId.RfChannelId ).ToList();
            if (mobileTerminalsToRemove.Count>0)
            {
                var iemAudioLinksIds = new HashSet<int>();
                var micAudioLinksIds = new HashSet<int>();
                mobileTerminalsToRemove.ForEach(mt =>
                {
                    // -1 marks a terminal without that link; the sets make sure a link shared by
                    // several terminals is deleted once.
                    if (mt.IemAudiolinkId != -1) iemAudioLinksIds.Add(mt.IemAudiolinkId);
                    if (mt.MicAudiolinkId != -1) micAudioLinksIds.Add(mt.MicAudiolinkId);
                });

                var responseTasks = iemAudioLinksIds
                    .Select(iemAudioLinkId => _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, iemAudioLinkId))
                    .ToList();

                responseTasks.AddRange(micAudioLinksIds
                    .Select(micAudioLinkId => _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, micAudioLinkId))
                    .ToList());

                // Deletions run concurrently; their result values are not examined before the
                // event is published.
                await Task.WhenAll(responseTasks);

                await _busPublisher.Publish(
                    _eventsFactory.CreateProductionRemoveMobileTerminalsEvent(baseStationDto.ProductionId, baseStationId, mobileTerminalsToRemove.Select(mt => mt.MobileTerminalId).ToList()));
            }

            return ResponseResult.Ok(true);
        }
    }
}
