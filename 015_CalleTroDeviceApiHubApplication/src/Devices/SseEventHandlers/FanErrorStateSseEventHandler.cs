/*
 * Handles fan health SSE events. It reads the fan number from the resource URL, raises a fan-error
 * notification when the new state is Error, stores the state on the base station and pushes a
 * FanStateChanged event to listeners.
 */
using System.Threading;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class FanErrorStateSseEventHandler : BaseStationSseEventHandler<Fan>, IFanErrorStateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _notificationSender;
    private readonly INotificationService _notificationService;

    /// <inheritdoc />
    public FanErrorStateSseEventHandler(ILogger<FanErrorStateSseEventHandler> logger,
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender notificationSender,
        INotificationService notificationService) : base(logger, repository)
    {
        _notificationSender = notificationSender;
        _notificationService = notificationService;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, Fan data, BaseStationDto baseStation)
    {
        // A missing payload or a missing state ends handling with nothing saved or sent.
        if (data?.State is null)
        {
            return;
        }
        // The prefix is 20 characters long, so the single character at index 20 is parsed as
        // fanId. For "/api/health/fan/FAN_3" that character is '3' and fanId becomes 3. A shorter
        // URL or a non-digit at that position throws.
        var urlStartIndex = "/api/health/fan/FAN_".Length;
        var fanId = int.Parse(sseMessage.Event.ResourceUrl[urlStartIndex].ToString());

        await SendNotifications(fanId, data, baseStation);
        baseStation.UpdateFanState(fanId, data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);

        await _notificationSender.FanStateChanged(baseStation.Id, fanId, data);
    }

    private async Task SendNotifications(int fanId, Fan fanState, BaseStationDto baseStation)
    {
        // The error notification is sent for each Error event, and the state stored before is not
        // compared.
        if (fanState.State is FanState.Error)
        {
            await _notificationService.SendFanError(baseStation.DeviceName, fanId, CancellationToken.None);
        }
    }
}
