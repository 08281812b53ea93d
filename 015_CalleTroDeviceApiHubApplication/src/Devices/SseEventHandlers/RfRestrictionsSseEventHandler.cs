/*
 * Stores the RF restrictions reported by a base station on its record, after filtering the allowed
 * frequencies; no notification is sent.
 */
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class RfRestrictionsSseEventHandler : BaseStationSseEventHandler<RfRestrictionsDto>, IRfRestrictionsSseEventHandler
{
    public RfRestrictionsSseEventHandler(IDeviceApiHubRepository repository, ILogger<RfRestrictionsSseEventHandler> logger) 
        : base(logger, repository) { }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, RfRestrictionsDto data, BaseStationDto baseStation)
    {
        // Only the frequencies that are the electronic key requirement array is empty are the valid ones
        data.AllowedFreq.RemoveAll(af => af.ElectronicKeyRequirements.Length != 0);

        // The filtered object replaces the station's restrictions as a whole, so entries removed
        // above are not kept from earlier values.
        baseStation.RfRestrictions = data;
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
    }
}
