/*
 * Handles temperature SSE messages for a base station. It raises a user notification for warning
 * or error states, writes the new temperature into the base station DTO, saves it, and then tells
 * listeners of the change.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class TemperatureStateSseEventHandler : BaseStationSseEventHandler<Temperature>, ITemperatureStateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly INotificationService _notificationService;
    
    public TemperatureStateSseEventHandler(ILogger<TemperatureStateSseEventHandler> logger, IDeviceApiHubRepository repository, IDeviceEventsNotificationSender deviceEventsNotificationSender, INotificationService notificationService) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _notificationService = notificationService;
    }

    /// <summary>
    /// Notifications go out before the save, so they are sent even if UpdateBaseStation then fails.
    /// </summary>
    protected override async Task Handle(MessageReceivedEventArgs sseMessage, Temperature data, BaseStationDto baseStation)
    {
        await SendNotifications(data, baseStation);
        baseStation.UpdateTemperature(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.TemperatureStateChanged(baseStation.Id, data);
    }

    /// <summary>
    /// Only the new state is checked, so each warning or error message notifies again even when the
    /// state is unchanged. Any other state sends nothing.
    /// </summary>
    private async Task SendNotifications(Temperature temperatureState, BaseStationDto baseStation)
    {
        if (temperatureState.State == TemperatureState.warning)
        {
            await _notificationService.SendTemperatureWarning(baseStation.DeviceName);
        }

        if (temperatureState.State == TemperatureState.error)
        {
            await _notificationService.SendTemperatureError(baseStation.DeviceName);
        }
    }
}
