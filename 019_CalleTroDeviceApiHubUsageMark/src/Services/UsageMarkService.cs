/*
 * Keeps one refresh timer per device IP, so a claimed device's usage mark is rewritten
 * periodically with this process's identifier. Start and Stop share a dictionary guarded by a
 * lock, and Stop only acts on an IP that Start registered.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.UsageMark.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.UsageMark.Services;

public class UsageMarkService(
    IOptions<UsageMarkSettings> options,
    IDeviceCommunicationAdapter deviceCommunicationAdapter,
    ILogger<UsageMarkService> logger)
    : IUsageMarkService
{
    private readonly Dictionary<string, Timer> _usageMarkTimers = new ();
    private readonly object _usageMarkTimersLock = new ();
    /// <summary>
    /// Accepted ResetInterval range in seconds, inclusive.
    /// </summary>
    private readonly int _resetIntervalMinValue = 5;
    private readonly int _resetIntervalMaxValue = 3600;

    private static UsageMarkDto CreateUsageMarkDto(UsageMarkSettings usageMarkSettings, string usedBy)
    {
        return new UsageMarkDto
        {
            Timer = usageMarkSettings.ResetInterval,
            UsedBy = usedBy
        };
    }

    public void StartSendingInUseMark(string ipAddress)
    {
        var usageMarkSettings = GetValidatedSettings();
        
        if (usageMarkSettings is null || usageMarkSettings.ResetInterval < _resetIntervalMinValue || usageMarkSettings.ResetInterval > _resetIntervalMaxValue)
            throw new ArgumentException("UsageMarkSettings are incorrect");
        
        lock (_usageMarkTimersLock)
        {
            // A second Start for the same IP keeps the existing timer instead of adding another.
            if(_usageMarkTimers.ContainsKey(ipAddress))
                return;
            
            logger.LogInformation("Starting UsageMark for {IpAddress}", ipAddress);
            
            // The callback catches every exception itself, so a failed send is only logged and the
            // timer keeps firing.
            var timer = new Timer(async _ =>
            {
                try
                {
                    logger.LogInformation("Sending UsageMark to {IpAddress}", ipAddress);
                    await deviceCommunicationAdapter.UpdateUsageMark(ipAddress, CreateUsageMarkDto(usageMarkSettings, UsageMarkIdentifier.UsedBy));
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Sending UsageMark to {IpAddress} failed", ipAddress);
                }
            }, state: null, 
                dueTime: TimeSpan.Zero, 
                period: TimeSpan.FromSeconds(usageMarkSettings.ResetInterval - usageMarkSettings.ResetIntervalJitter));

            _usageMarkTimers.Add(ipAddress, timer);
        }
    }

    public async Task StopSendingInUseMark(string ipAddress)
    {
        var usageMarkSettings = GetValidatedSettings();
        
        Timer? timer;
        lock (_usageMarkTimersLock)
        {
            // The timer is removed under the lock but stopped and disposed outside it; an IP
            // without a timer returns here without sending anything.
            if (!_usageMarkTimers.Remove(ipAddress, out timer)) return;
        }
        timer.Change(Timeout.Infinite, Timeout.Infinite);
        await timer.DisposeAsync();
        // Once the timer is gone, an empty mark is written to the device.
        await deviceCommunicationAdapter.UpdateUsageMark(ipAddress, CreateUsageMarkDto(usageMarkSettings, UsageMarkIdentifier.Empty));
        logger.LogInformation("Stopped UsageMark for {IpAddress}", ipAddress);
    }

    /// <summary>
    /// Throws when options are null or ResetInterval lies outside 5 to 3600. Stop calls this first,
    /// so bad settings abort before any timer is removed.
    /// </summary>
    private UsageMarkSettings GetValidatedSettings()
    {
        var settings = options.Value;
        if (settings is null || settings.ResetInterval < _resetIntervalMinValue || settings.ResetInterval > _resetIntervalMaxValue)
            throw new ArgumentException("UsageMarkSettings are incorrect");
        
        return settings;
    }
}
