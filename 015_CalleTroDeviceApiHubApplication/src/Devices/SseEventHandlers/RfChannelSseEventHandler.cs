/*
 * Applies an RF channel update from a base station event to the station's record, saves it and
 * announces the updated channel.
 */
using System;
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class RfChannelSseEventHandler : BaseStationSseEventHandler<RfChannel>, IRfChannelSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public RfChannelSseEventHandler(
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository,
        ILogger<RfChannelSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, RfChannel data, BaseStationDto baseStation)
    {
        // A null channel is logged and then thrown as ArgumentNullException, so nothing is updated
        // or saved.
        if (data is null)
        {
            _logger.LogError("Could not deserialize {Message} message because of invalid data", nameof(RfChannelSseEventHandler));
            ArgumentNullException.ThrowIfNull(data);
        }
        
        // The notification carries the channel value returned by UpdateRfChannel, not the incoming
        // data.
        var updatedRfChannel = baseStation.UpdateRfChannel(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.RfChannelChanged(baseStation, updatedRfChannel);
    }
}
