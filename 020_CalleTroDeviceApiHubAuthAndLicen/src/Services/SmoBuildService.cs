/*
 * Reads a device's firmware state through the communication adapter and turns it into two answers:
 * whether the device runs the SMO build, and its update progress. Both methods pass adapter errors
 * through unchanged. Both return a cannot-connect error when the state carries no usable data. SMO
 * detection compares only the major and minor parts of the device version with the constant 0.8.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System.Globalization;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;

internal class SmoBuildService : ISmoBuildService
{
    /// <summary>
    /// Compared as a decimal, so a parsed 0.80 equals 0.8.
    /// </summary>
    private const decimal SmoVersion = 0.8M;
    private readonly IDeviceCommunicationAdapter _adapter;

    public SmoBuildService(IDeviceCommunicationAdapter communicationAdapter)
    {
        _adapter = communicationAdapter;
    }

    public async Task<ResponseResult<bool?>> IsSmoBuildActive(string ip)
    {
        var firmwareState = await _adapter.GetFirmwareState(ip);
        if (firmwareState.ErrorType != ErrorType.Ok)
            return ResponseResult.MapResponse<bool?>(firmwareState.ErrorType, firmwareState.Message, firmwareState.HttpError);

        if (firmwareState.Data == null || string.IsNullOrWhiteSpace(firmwareState.Data.DeviceVersion))
        {
            return ResponseResult.HttpError<bool?>("api_error_basestation_cannot_connect_with_device");
        }

        // Both outcomes carry the same message code; only the boolean differs.
        return IsSmoVersion(firmwareState.Data.DeviceVersion)
            ? ResponseResult.Ok<bool?>(true, ResponseMessageCode.FirmwareUpdateRequired)
            : ResponseResult.Ok<bool?>(false, ResponseMessageCode.FirmwareUpdateRequired);
    }

    public async Task<ResponseResult<int?>> GetUpdateProgress(string ip)
    {
        var firmwareState = await _adapter.GetFirmwareState(ip);
        if (firmwareState.ErrorType != ErrorType.Ok)
            return ResponseResult.MapResponse<int?>(firmwareState.ErrorType, firmwareState.Message, firmwareState.HttpError);

        // A missing Progress counts as a connection failure even when State is present.
        if (firmwareState.Data == null || firmwareState.Data.Progress == null)
            return ResponseResult.HttpError<int?>("api_error_basestation_cannot_connect_with_device");

        if (firmwareState.Data.State == FirmwareUpdateInternalState.Updating)
            return ResponseResult.Ok<int?>(firmwareState.Data.Progress, ResponseMessageCode.FirmwareUpdateInProgress);

        if (firmwareState.Data.State == FirmwareUpdateInternalState.Idle)
            return ResponseResult.Ok<int?>(firmwareState.Data.Progress, ResponseMessageCode.FirmwareUpdateIdleState);

        // Any state other than Updating or Idle still returns the progress, tagged with the
        // Unknown code.
        return ResponseResult.Ok<int?>(firmwareState.Data.Progress, ResponseMessageCode.Unknown);
    }

    private static bool IsSmoVersion(string version)
    {
        // Removes one leading lowercase v only, so "v0.8.3" becomes "0.8.3" while "V0.8.3" stays
        // unchanged.
        if (version.StartsWith('v'))
        {
            version = version[1..];
        }

        var versions = version.Split('.');
        // A version with no dot, such as "1", is never treated as SMO.
        if (versions.Length < 2) return false;

        // Only major and minor are joined, so "0.8.3" parses to 0.8 and matches, and "0.80.1"
        // gives 0.80, which also matches. "0.10" gives 0.10 and does not match. The invariant
        // culture keeps the dot as the decimal separator on any machine locale.
        if (!decimal.TryParse(versions[0] + "." + versions[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedVersion))
            return false;

        return parsedVersion == SmoVersion;
    }
}
