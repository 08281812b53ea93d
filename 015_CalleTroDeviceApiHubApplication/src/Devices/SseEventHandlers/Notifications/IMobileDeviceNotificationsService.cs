/*
 * Sends user notifications about mobile terminals: once when a base station is created, and when
 * SSE data for a terminal is compared with the stored terminal.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers.Notifications
{
    public interface IMobileDeviceNotificationsService
    {
        Task SendOnCreateNotifications(BaseStationDto baseStation);

        Task SendUpdateNotifications(
            BaseStationDto baseStationDtoFromDb,
            MobileTerminalDto mobileTerminalDtoFromSse);
    }
}
