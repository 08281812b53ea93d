/*
 * Activates licences on a device through the communication adapter, reads its licence entitlement,
 * and returns the RF restrictions stored for a base station in the hub's repository. Adapter
 * failures are mapped to HTTP-style results. An unreachable device keeps 503 with a fixed message
 * key. Other failures become 409 for activation and 500 for entitlement queries.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;

internal partial class LicenseService : ILicenseService
{
    private IDeviceCommunicationAdapter _communicationAdapter;
    private IDeviceApiHubRepository _deviceApiHubRepository;
    private IErrorsFactory _errorsFactory;

    private const string ActivatedState = "ACTIVATED";
    private const string InternalErrorState = "FAILED_INTERNAL_ERROR";
    public LicenseService(IDeviceCommunicationAdapter communicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IErrorsFactory errorsFactory)
    {
        _communicationAdapter = communicationAdapter;
        _deviceApiHubRepository = deviceApiHubRepository;
        _errorsFactory = errorsFactory;
    }

    /// <summary>
    /// Exactly 18 ASCII digits with nothing before or after them; [0-9] excludes the other Unicode
    /// digits that \d would match.
    /// </summary>
    [GeneratedRegex("^[0-9]{18}$")]
    private partial Regex CheckCodeSyntax();

    public async Task<ResponseResult<bool>> ActivateLicense(string ip, string code)
    {
        if(!CheckCodeSyntax().IsMatch(code))
        {
            // A malformed code is rejected before the device is contacted. The message is
            // upper-cased to "FAILED_CODE_INVALID", the same style as the internal-error state
            // name.
            return ResponseResult.HttpError<bool>("failed_code_invalid".ToUpper(), 409);
        }
        var response = await _communicationAdapter.ActivateLicense(ip, code);

        if (response.ErrorType != CalleTro.BuildingBlocks.Contracts.Enums.ErrorType.None)
        {
            if (response.HttpError == 503)
            {
                return ResponseResult
                    .HttpError<bool>("api_error_basestation_cannot_connect_with_device", response.HttpError);
            }

            // A 500 from the adapter becomes the fixed internal-error state with code 409, so
            // every activation failure other than 503 reaches callers as 409.
            if (response.HttpError == 500)
            {
                return ResponseResult.HttpError<bool>(InternalErrorState, 409);
            }

            return ResponseResult.HttpError<bool>(response.Message, 409);
        }

        return ResponseResult.Ok(true, "LicenseValid");
    }

    public async Task<ResponseResult<RfRestrictionsDto>> GetRfRestrictions(int baseStationId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto == null)
        {
            // A missing base station is reported through the errors factory rather than built
            // here.
            return _errorsFactory.BaseStationDoesNotExistInDb<RfRestrictionsDto>(baseStationId);
        }

        // Returns the stored restrictions as they are; the device itself is not contacted.
        return ResponseResult.Ok(baseStationDto.RfRestrictions);
    }

    public async Task<ResponseResult<LicenseEntitlementDto>> GetLicenseEntitlement(string ip)
    {
        var licenseEntitlementDtoResponseResult = await _communicationAdapter.GetLicenseEntitlement(ip);
        if (licenseEntitlementDtoResponseResult.ErrorType != CalleTro.BuildingBlocks.Contracts.Enums.ErrorType.None)
        {
            if (licenseEntitlementDtoResponseResult.HttpError == 503)
            {
                return ResponseResult
                    .HttpError<LicenseEntitlementDto>("api_error_basestation_cannot_connect_with_device", licenseEntitlementDtoResponseResult.HttpError);
            }

            return ResponseResult.HttpError<LicenseEntitlementDto>("LicenseError", 500);
        }

        if (licenseEntitlementDtoResponseResult.Data == null)
        {
            return ResponseResult.HttpError<LicenseEntitlementDto>("LicenseError", 500);
        }

        var licenseEntitlementDto = licenseEntitlementDtoResponseResult.Data;
        // An exact, case-sensitive match on the state string. Any other state, including null,
        // gives LicenseRequired with the entitlement still attached.
        if (licenseEntitlementDto.State == ActivatedState)
        {
            return ResponseResult.Ok(licenseEntitlementDto, "LicenseActivated");
        }

        return ResponseResult.Ok(licenseEntitlementDto, "LicenseRequired");
    }
}
