/*
 * Decides from in-memory DTOs which mobile terminal alerts to send. A base station that is exactly
 * full gets a device limit error. On each SSE update it may send a low battery error and a signal
 * loss error, each only when the value has just crossed its threshold compared with the stored
 * terminal. Sending goes through INotificationService, and the logger records the SSE values and
 * each alert sent.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers.Notifications;

/// <summary>
/// This class operates only on in-memory data!
/// </summary>
public class MobileDeviceNotificationsService : IMobileDeviceNotificationsService
{
    private INotificationService _notificationService;
    private ILogger<MobileDeviceNotificationsService> _logger;
    
    public MobileDeviceNotificationsService(
        INotificationService notificationService, 
        ILogger<MobileDeviceNotificationsService> logger)
    {
        _notificationService = notificationService;
        _logger = logger;
    }

    public async Task SendOnCreateNotifications(BaseStationDto baseStation)
    {
        var capacity = baseStation.GetMaxCapacity();
        // The check is equality only: a count above capacity sends nothing.
        if (baseStation.MobileTerminals.Count == capacity)
        {
            await _notificationService.SendDeviceLimitError(capacity, baseStation.DeviceName);
        }
    }

    public async Task SendUpdateNotifications(
        BaseStationDto baseStationDtoFromDb,
        MobileTerminalDto mobileTerminalDtoFromSse)
    {
        _logger.LogDebug(
            "[From SSE] Battery: {BatteryLevel}, IemLqi: {IemLqi}, IemAL: {IemAudioLink}, MicLqi: {MicLqi}, MicAL: {MicAudioLink}",
            mobileTerminalDtoFromSse.BatteryFillLevel, mobileTerminalDtoFromSse.IemLqi, mobileTerminalDtoFromSse.IemAudiolinkId, mobileTerminalDtoFromSse.MicLqi, mobileTerminalDtoFromSse.MicAudiolinkId);

        // Matched on MtUid. SingleOrDefault throws if the stored list holds more than one terminal
        // with that uid.
        var mobileTerminalFromDb =
            baseStationDtoFromDb.MobileTerminals.SingleOrDefault(x => x.MtUid == mobileTerminalDtoFromSse.MtUid);

        // An unknown terminal, or an SSE message without a uid, sends nothing.
        if (mobileTerminalFromDb is null || !mobileTerminalDtoFromSse.MtUid.HasValue)
        {
            return;
        }

        if (battery_level_is_known_and_low())
        {
            _logger.LogInformation("Sending low battery error notification for mobile device {MobileDeviceName} with UID {MobileDeviceUid}",
                mobileTerminalDtoFromSse.Name,
                mobileTerminalDtoFromSse.MtUid.Value);

            await _notificationService.SendMobileDeviceLowBatteryError(
                baseStationDtoFromDb.DeviceName, mobileTerminalDtoFromSse.MtUid.Value, mobileTerminalDtoFromSse.Name);
        }

        // Both checks use the stored terminal's link ids, so a link known only from the SSE data
        // is not checked.
        var iemLqiLost = IsLqiLost(mobileTerminalFromDb.IemAudiolinkId, mobileTerminalFromDb.IemLqi, mobileTerminalDtoFromSse.IemLqi);
        var micLqiLost = IsLqiLost(mobileTerminalFromDb.MicAudiolinkId, mobileTerminalFromDb.MicLqi, mobileTerminalDtoFromSse.MicLqi);
        if (iemLqiLost || micLqiLost)
        {
            // Only one notification is sent even when both links are lost, and in that case IEM is
            // named.
            var audioType = iemLqiLost ? "IEM" : "MIC";
            _logger.LogInformation("Sending signal loss error notification for mobile device {MobileDeviceName} with UID {MobileDeviceUid} and with type {AudioChannelType}",
                mobileTerminalDtoFromSse.Name,
                mobileTerminalDtoFromSse.MtUid.Value,
                audioType);

            await _notificationService.SendMobileDeviceSignalLossError(
                baseStationDtoFromDb.DeviceName, mobileTerminalDtoFromSse.MtUid.Value, mobileTerminalDtoFromSse.Name, audioType);
        }

        bool battery_level_is_known_and_low()
        {
            // -1 means the level is unknown. This fires only on the drop into 10 or below: stored
            // 15 and SSE 8 notify, while stored 9 and SSE 8 do not.
            return mobileTerminalDtoFromSse.BatteryFillLevel != -1 && mobileTerminalDtoFromSse.BatteryFillLevel <= 10 && BatteryFillLevelWasUnknownOrHigerThan10(mobileTerminalFromDb.BatteryFillLevel);
            // from db are Higher than 10 -> it is dropping down!
        }
    }

    private static bool BatteryFillLevelWasUnknownOrHigerThan10(int batteryFillLevel)
        => batteryFillLevel > 10 || batteryFillLevel == -1;

    /// <summary>
    /// True only when the link exists (not -1), the stored LQI was above 1 and the new one is
    /// exactly 1. For example, 3 then 1 is a loss, while a null stored LQI never counts, because
    /// lifted comparisons with null are false.
    /// </summary>
    static bool IsLqiLost(int audioLinkId, int? previousLqi, int? currentLqi)
    {
        return audioLinkId != -1
            && previousLqi > 1
            && currentLqi == 1;
    }
}
