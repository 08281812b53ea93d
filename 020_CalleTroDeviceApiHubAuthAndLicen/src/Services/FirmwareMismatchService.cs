/*
 * Compares the interface schema version configured for this hub with the one a device reports, and
 * says which side needs updating. DetectFirmwareMismatch asks the adapter for the device's version
 * and maps connection failures to HTTP results. It then reads the hub's version from
 * configuration, runs the comparison and attaches the device's firmware version, which is only
 * informational and never fails the call. The result message is NoMismatch, UpdateBaseStation or
 * UpdateCalleTro, matching the resolution in the DTO.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;

public class FirmwareMismatchService(
    IDeviceCommunicationAdapter deviceCommunicationAdapter,
    ILogger<FirmwareMismatchService> logger,
    IConfiguration configuration)
    : IFirmwareMismatchService
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter = deviceCommunicationAdapter;
    private readonly ILogger<FirmwareMismatchService> _logger = logger;
    private readonly IConfiguration _configuration = configuration;

    public async Task<ResponseResult<FirmwareMismatchDto>> DetectFirmwareMismatch(string ip)
    {
        var batVersionRes = await GetBaseStationVersion(ip);
        if (batVersionRes.ErrorType != ErrorType.None)
        {
            // GetBaseStationVersion has already mapped adapter errors: 503 keeps its code with a
            // fixed message key, and everything else is 500. Here 503 is re-issued with that key,
            // and other errors pass on their message as 500.
            if (batVersionRes.HttpError == 503)
            {
                return ResponseResult.HttpError<FirmwareMismatchDto>("api_error_basestation_cannot_connect_with_device", batVersionRes.HttpError);
            }
            return ResponseResult.HttpError<FirmwareMismatchDto>(batVersionRes.Message, 500);
        }

        // An absent or blank schema is treated like a missing version before any parsing happens.
        if (batVersionRes.Data == null || string.IsNullOrWhiteSpace(batVersionRes.Data.Schema))
        {
            return ResponseResult.HttpError<FirmwareMismatchDto>("api_error_device_ssc_version_not_found", 500);
        }

        var calleTroVersion = GetCalleTroSchemaVersion();
        var batVersion = batVersionRes.Data.Schema;

        if (calleTroVersion == null)
        {
            return ResponseResult.HttpError<FirmwareMismatchDto>("api_error_calletro_ssc_version_not_found", 500);
        }

        try
        {
            // Parse errors in either version string, such as a non-numeric part or a missing minor
            // part when the majors are equal, are caught below and become a Fail result.
            var misMatchInfo = CalculateMismatchWithInfo(calleTroVersion, batVersion);
            var firmwareResponse = await GetFirmwareVersionOfDevice(ip);
            // This is an empty string whenever firmware info is unavailable.
            misMatchInfo.CurrentFirmwareVersion = firmwareResponse.Data;

            if (misMatchInfo.IsMismatch == false)
            {
                return ResponseResult.Ok(misMatchInfo, "NoMismatch");
            }

            return misMatchInfo.MismatchResolution == "UpdateBaseStation"
                ? ResponseResult.Ok(misMatchInfo, "UpdateBaseStation")
                : ResponseResult.Ok(misMatchInfo, "UpdateCalleTro");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return ResponseResult.Fail<FirmwareMismatchDto>("api_error_device_ssc_version_not_found");
        }
    }

    private async Task<ResponseResult<string>> GetFirmwareVersionOfDevice(string ip)
    {
        var res = await _deviceCommunicationAdapter.GetFirmwareInfo(ip);
        // Both an adapter error and a null or empty version give Ok with an empty string, so this
        // method never reports failure.
        if (res.ErrorType == ErrorType.None && res.Data is { DeviceVersion: not (null or "") })
        {
            return ResponseResult.Ok(res.Data.DeviceVersion);
        }

        return ResponseResult.Ok(string.Empty);
    }

    private async Task<ResponseResult<SscVersionDto>> GetBaseStationVersion(string ip)
    {
        var res = await _deviceCommunicationAdapter.GetSscVersion(ip);

        if (res.ErrorType != ErrorType.None)
        {
            if (res.HttpError == 503)
            {
                return ResponseResult
                    .HttpError<SscVersionDto>("api_error_basestation_cannot_connect_with_device", res.HttpError);
            }

            return ResponseResult.HttpError<SscVersionDto>(res.Message, 500);
        }

        if (res.Data == null)
        {
            return ResponseResult.HttpError<SscVersionDto>("api_error_device_ssc_version_not_found", 500);
        }

        return res;
    }

    private string? GetCalleTroSchemaVersion()
    {
        // Returns null when the setting is absent, which the caller maps to a not-found error.
        return _configuration.GetSection("CompatibleFirmwareSettings:Schema").Value;
    }

    private static FirmwareMismatchDto CalculateMismatchWithInfo(string calleTroVersion, string batVersion)
    {
        bool mismatch;
        var resolution = string.Empty;
        // Only the first two dot-separated parts are used, parsed as decimals; anything after the
        // minor part is ignored. Example: hub "2.1" against device "1.9" gives majors 2 > 1, so
        // the answer is UpdateBaseStation.
        var calleTroVersions = calleTroVersion.Split('.');
        var batVersions = batVersion.Split('.');
        var calleTroMajor = decimal.Parse(calleTroVersions[0]);
        var bsMajor = decimal.Parse(batVersions[0]);

        if (calleTroMajor > bsMajor)
        {
            mismatch = true;
            resolution = "UpdateBaseStation";
        }
        else if (calleTroMajor < bsMajor)
        {
            mismatch = true;
            resolution = "UpdateCalleTro";
        }
        else
        {
            // The minor part is read only when the majors are equal. Example: hub "3.4" against
            // device "3.2" gives 4 > 2, so there is a mismatch and the answer is
            // UpdateBaseStation. Hub "3.2" against device "3.4" gives no mismatch, so
            // UpdateCalleTro can only come from a larger device major.
            var calleTroMinor = decimal.Parse(calleTroVersions[1]);
            var bsMinor = decimal.Parse(batVersions[1]);

            if (calleTroMinor > bsMinor)
            {
                mismatch = true;
                resolution = "UpdateBaseStation";
            }
            else
            {
                mismatch = false;
                resolution = "";
            }
        }
        
        return new FirmwareMismatchDto
        {
            IsMismatch = mismatch,
            CalleTroInterfaceVersion = calleTroVersion,
            BaseStationInterfaceVersion = batVersion,
            MismatchResolution = resolution
        };
    }
}
