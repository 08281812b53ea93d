/*
 * Claims and releases network devices for this process by reading and writing a usage mark through
 * the device communication adapter. Each operation first reads the device's current mark to see
 * whether another instance holds it, and only then writes this process's identifier or clears the
 * mark. A successful claim hands the IP to the singleton usage mark service, which keeps
 * refreshing the mark, and a successful release asks it to stop. The bulk methods handle addresses
 * one at a time and collect a result per device instead of stopping at the first failure.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.Shared.Settings;
using CalleTro.DeviceApiHub.Shared.State;
using CalleTro.DeviceApiHub.UsageMark.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.UsageMark.Services;

public class UsageMarkCommunicationService(
    IDeviceCommunicationAdapter deviceCommunicationAdapter,
    ILogger<UsageMarkCommunicationService> logger,
    IOptions<UsageMarkSettings> options,
    IUsageMarkService usageMarkService,
    IOptions<DeviceSimulatorSettings> deviceSimulatorSettings) : IUsageMarkCommunicationService
{
    /// <summary>
    /// A device counts as used by another instance only when its mark has a non-blank UsedBy that
    /// differs from this process's identifier. A missing mark, a blank one or this process's own
    /// mark yields Ok(false), and a read failure is passed on with the adapter's message and HTTP
    /// status.
    /// </summary>
    public async Task<ResponseResult<bool>> IsUsedByOtherInstance(string ipAddress)
    {
        var result = await deviceCommunicationAdapter.GetUsageMark(ipAddress);
        if (result.ErrorType != ErrorType.None)
            return ResponseResult.HttpError<bool>(result.Message, result.HttpError);
        
        logger.LogDebug("Device used by {Id}", result.Data?.UsedBy);
        
        return ResponseResult.Ok(result.Data != null 
                                 && !string.IsNullOrWhiteSpace(result.Data.UsedBy)
                                 && result.Data.UsedBy != UsageMarkIdentifier.UsedBy);
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so nothing is written when the check reports another holder.
    /// </summary>
    public async Task<bool> SetUsageMarkSingleDevice(string ip) => !(await IsUsedByOtherInstance(ip)).Data
                                                                   && await UpdateUsageMark(ip);

    /// <summary>
    /// Releasing runs the same ownership check, and ClearUsageMark then reads the mark once more
    /// before writing.
    /// </summary>
    public async Task<bool> UnsetUsageMarkSingleDevice(string ip) => !(await IsUsedByOtherInstance(ip)).Data
                                                                     && await ClearUsageMark(ip);
    
    /// <summary>
    /// The claim carries the configured ResetInterval as Timer, and the periodic refresh starts
    /// only after the device accepts the write, so a rejected claim leaves no timer running.
    /// </summary>
    private async Task<bool> UpdateUsageMark(string ip)
    {
        var usageMarkDto = new UsageMarkDto
        {
            Timer = options.Value.ResetInterval,
            UsedBy = UsageMarkIdentifier.UsedBy
        };
        var updateResult = await deviceCommunicationAdapter.UpdateUsageMark(ip, usageMarkDto);
        if (updateResult is {ErrorType: ErrorType.None})
        {
            logger.LogDebug("Updated UsageMark: {UsedByIdentifier}", UsageMarkIdentifier.UsedBy);
            usageMarkService.StartSendingInUseMark(ip);

            return updateResult.Data;
        }

        return false;
    }

    private async Task<bool> ClearUsageMark(string ip)
    {
        var currentUsageMark = await deviceCommunicationAdapter.GetUsageMark(ip);
        if (currentUsageMark.ErrorType != ErrorType.None)
            return false;

        // Clearing is refused when the mark is null or names a different owner; an empty mark or
        // this process's own mark may be cleared.
        if (currentUsageMark.Data == null
            || (!string.IsNullOrEmpty(currentUsageMark.Data.UsedBy)
                && currentUsageMark.Data.UsedBy != UsageMarkIdentifier.UsedBy))
            return false;

        var usageMarkDto = new UsageMarkDto { UsedBy = string.Empty, Timer = 300 };
        var resultOfResetUsageMark = await deviceCommunicationAdapter.UpdateUsageMark(ip, usageMarkDto);
        var useSimulator = deviceSimulatorSettings.Value?.UseSimulator;
        if (resultOfResetUsageMark is {ErrorType: ErrorType.None})
        {
            logger.LogDebug("Set UsageMark to empty");
            await usageMarkService.StopSendingInUseMark(ip);
            
            return resultOfResetUsageMark.Data;
        }
        // A 400 answer counts as a successful release only when the device simulator is enabled,
        // and the refresh timer is stopped in that case too.
        if (resultOfResetUsageMark?.HttpError == 400 && (useSimulator ?? false))
        {
            await usageMarkService.StopSendingInUseMark(ip);
            
            return true;
        }

        return false;
    }
    
    public async Task<IEnumerable<UsageMarkResult>> SetUsageMarkAllForDevicesInProduction(
        IEnumerable<string> ipAddresses)
    {
        var results = new List<UsageMarkResult>();

        foreach (var ipAddress in ipAddresses)
        {
            var isUsedResult = await IsUsedByOtherInstance(ipAddress);

            if (isUsedResult.ErrorType != ErrorType.None)
            {
                results.Add(new UsageMarkResult(ipAddress, false, isUsedResult.Message));
                continue;
            }

            // This repeats the check inside SetUsageMarkSingleDevice so that a read error or a
            // foreign owner is reported with its own message.
            if (isUsedResult.Data)
            {
                results.Add(new UsageMarkResult(ipAddress, false, "Used by another instance"));
                continue;
            }

            var success = await SetUsageMarkSingleDevice(ipAddress);
            // Message stays null whenever the single-device call ran, whatever its outcome.
            results.Add(new UsageMarkResult(ipAddress, success, null));
        }

        return results;
    }

    public async Task<IEnumerable<UsageMarkResult>> UnsetUsageMarkForAllDevicesInProduction(
        IEnumerable<string> ipAddresses)
    {
        var results = new List<UsageMarkResult>();

        foreach (var ipAddress in ipAddresses)
        {
            var isUsedResult = await IsUsedByOtherInstance(ipAddress);

            if (isUsedResult.ErrorType != ErrorType.None)
            {
                results.Add(new UsageMarkResult(ipAddress, false, isUsedResult.Message));
                continue;
            }

            if (isUsedResult.Data)
            {
                // Unlike the claim loop, a device held by another instance is reported here with
                // success true, plus a message.
                results.Add(new UsageMarkResult(ipAddress, true, "Device is used by another instance"));
                continue;
            }

            var success = await UnsetUsageMarkSingleDevice(ipAddress);
            results.Add(new UsageMarkResult(ipAddress, success, null));
        }

        return results;
    }
}
