/*
 * Claims network devices by trying a password against each device in a fixed order and then
 * storing it. Each probe first places a credential in per-IP memory through the credential service
 * and then requests the device site through the communication adapter. The result of that request
 * picks the next branch. The password is tried as the control user first. If that fails and the
 * initial user is active, the device is personalized with the password via SetClaim, and the
 * password is saved by serial and reloaded into memory. A 500 or 503 error ends any flow at once.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;

using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Base;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;

/// <summary>
/// Provides functionality related to device authentication and claim operations.
/// <para>
/// This service manages authentication workflows for devices, including claiming
/// devices with and without passwords, retrieving device serials, and handling
/// password validation, persistence, and memory synchronization.
/// </para>
/// <para>
/// It also interacts with the <see cref="IDeviceCommunicationAdapter"/> for
/// device communication and the <see cref="ICredentialService"/> for secure
/// credential storage and retrieval.
/// </para>
/// </summary>
internal partial class AuthenticationService : DeviceBaseCreator, IAuthenticationService
{
    private readonly IDeviceCommunicationAdapter deviceCommunicationAdapter;
    private readonly ICredentialService credentialService;
    /// <summary>
    /// Requires at least one lowercase letter, one uppercase letter, one digit and one listed
    /// symbol, and allows only those characters, 10 to 64 long; for example "Abcdefgh1!" matches,
    /// while "abcdefgh1!" fails for lack of an uppercase letter.
    /// </summary>
    private const string ValidationPattern =
        @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[!#$%&()*+,-./:;<=>?@\[\]^_{|}~])[A-Za-z\d!#$%&()*+,-./:;<=>?@\[\]^_{|}~]{10,64}$";

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationService"/> class.
    /// </summary>
    /// <param name="logger">Logger instance for structured logging.</param>
    /// <param name="deviceCommunicationAdapter">Communication adapter used to interact with the device.</param>
    /// <param name="credentialService">Service responsible for credential management.</param>
    public AuthenticationService(
        ILogger<AuthenticationService> logger,
        IDeviceCommunicationAdapter deviceCommunicationAdapter,
        ICredentialService credentialService) : base(logger)
    {
        this.deviceCommunicationAdapter = deviceCommunicationAdapter;
        this.credentialService = credentialService;
    }

    /// <summary>
    /// Claims or authenticates a device using a provided password.
    /// </summary>
    /// <param name="ipAddress">IP address of the target device.</param>
    /// <param name="password">
    /// Password supplied for claiming or authenticating the device. 
    /// This password may originate from user input or secure storage.
    /// </param>
    /// <param name="passwordFromDb">
    /// Indicates whether the provided password was retrieved from the database.
    /// Used to alter error responses when authentication fails.
    /// </param>
    /// <returns>
    /// A <see cref="ResponseResult{TData}"/> containing an integer result code.
    /// Depending on the outcome, this may represent:
    /// successful claim, unauthorized user, invalid password, 
    /// or communication issues with the device.
    /// </returns>
    public async Task<ResponseResult<int>> ClaimDeviceWithPassword(string ipAddress, string password, bool passwordFromDb = false)
    {
        // The serial is needed up front because a successful claim stores the password under the
        // serial, not the IP.
        var serialResponse = await GetDeviceSerial(ipAddress);
        if (IsConnectionLost(serialResponse))
        {
            return GetHttpErrorResponse(serialResponse);
        }

        // An identity that answers without a serial ends the claim here, passed back as an HTTP
        // error built from that response.
        if (string.IsNullOrWhiteSpace(serialResponse.Data))
        {
            return GetHttpErrorResponse(serialResponse);
        }

        var controlPasswordValidResponse = await IsControlPasswordValid(ipAddress, password);
        if (IsConnectionLost(controlPasswordValidResponse))
        {
            return GetHttpErrorResponse(controlPasswordValidResponse);
        }

        // A successful site request with the control-user credential means the password already
        // works, so it only has to be checked and stored.
        if (controlPasswordValidResponse.Data)
        {
            return await HandleWhenControlUserActive(ipAddress, serialResponse, password);
        }

        // Data is false here only because the control probe returned an error, whose code is still
        // needed to tell a rejected password from other failures.
        return await HandleWhenControlUserNotActiveOrPasswordInvalid(ipAddress, serialResponse, controlPasswordValidResponse, password, passwordFromDb);
    }

    /// <summary>
    /// Builds the cached password regex used for application-level validation.
    /// </summary>
    /// <returns>Compiled regex for password requirements.</returns>
    [GeneratedRegex(ValidationPattern)]
    private static partial Regex PasswordRegex();

    private static bool IsPasswordInvalid(string password)
    {
        // Null, empty or whitespace passwords are rejected before the regex runs.
        return string.IsNullOrWhiteSpace(password) || !PasswordRegex().IsMatch(password);
    }
    private async Task<ResponseResult<int>> HandleWhenControlUserActive(string ipAddress, ResponseResult<string> serialResponse, string password)
    {
        // The format is checked only after the device has accepted the password, so a password the
        // device accepts can still be refused for not meeting the application rules.
        if (IsPasswordInvalid(password))
        {
            return ResponseResult.ValidationError<int>("api_error_authentication_password_not_meets_requirements");
        }

        // The save and memory reload happen only after the format check passes, so a
        // non-conforming password is never written.
        if (!await SaveCredentialsAndUpdateMemory(ipAddress, serialResponse.Data, password))
        {
            return ResponseResult.HttpError<int>($"Unable to save password. IP:{ipAddress}, serial: {serialResponse.Data}", 400);
        }

        return ResponseResult.Ok<int>(200, $"DeviceClaimed");
    }
        
    private static bool IsConnectionLost<T>(ResponseResult<T> response)
    {
        // A null response counts as not lost; only HttpError with code 500 or 503 is treated as a
        // lost connection.
        return response?.ErrorType is ErrorType.HttpError && response.HttpError is 500 or 503;
    }
    private static ResponseResult<int> GetHttpErrorResponse<T>(ResponseResult<T> response)
    {
        return ResponseResult.HttpError<int>(response.Message, response.HttpError);
    }
    private async Task<ResponseResult<int>> HandleWhenControlUserNotActiveOrPasswordInvalid(
        string ipAddress, ResponseResult<string> serialResponse, ResponseResult<bool> controlPasswordValidResponse, string password, bool passwordFromDb)
    {
        // The initial-user probe overwrites the candidate control credential in memory for this
        // IP.
        var isInitialUserActiveResponse = await IsInitialUserActive(ipAddress);
        if (IsConnectionLost(isInitialUserActiveResponse))
        {
            return GetHttpErrorResponse(isInitialUserActiveResponse);
        }

        // Data is true only when the site request with initial-user credentials succeeded, meaning
        // the device is still unclaimed.
        if (isInitialUserActiveResponse.Data)
        {
            if (IsPasswordInvalid(password))
            {
                return ResponseResult.ValidationError<int>("api_error_authentication_password_not_meets_requirements");
            }

            return await HandleWhenInitialUserActive(ipAddress, serialResponse, password);
        }

        // With no initial user active, a 401 or 403 from the earlier control probe means the
        // supplied password was wrong.
        if (controlPasswordValidResponse?.ErrorType is ErrorType.HttpError && controlPasswordValidResponse.HttpError is 401 or 403)
        {
            return GetUserUnauthorizedPasswordResponse(passwordFromDb);
        }

        // Other control-probe failures, such as 404, are passed through with their own message and
        // code.
        return ResponseResult.HttpError<int>(controlPasswordValidResponse!.Message, controlPasswordValidResponse.HttpError);
    }
    private async Task<ResponseResult<int>> HandleWhenInitialUserActive(string ipAddress, ResponseResult<string> serialResponse, string password)
    {
        // Personalizing the device with the new password is what claims it while the initial user
        // is active.
        var setClaimResponse = await deviceCommunicationAdapter.SetClaim(ipAddress, new PersonalizeDevice(password));
        if (IsConnectionLost(setClaimResponse))
        {
            // Each failure branch clears the credential memory for the IP so the initial-user
            // credential set during probing does not linger.
            credentialService.ResetCredentialMemory(ipAddress);
            return GetHttpErrorResponse(setClaimResponse);
        }

        if (setClaimResponse?.ErrorType is ErrorType.HttpError && setClaimResponse.HttpError is 401 or 403)
        {
            credentialService.ResetCredentialMemory(ipAddress);
            return GetUserUnauthorizedPasswordResponse(false);
        }

        // Any remaining non-None error is returned with the code appended to the message, for
        // example "Failed:409" for a 409.
        if (setClaimResponse.ErrorType is not ErrorType.None)
        {
            credentialService.ResetCredentialMemory(ipAddress);
            return ResponseResult.HttpError<int>($"{setClaimResponse.Message}:{setClaimResponse.HttpError}", 
                                                 setClaimResponse.HttpError);
        }

        // After a successful SetClaim, the shared save path re-checks the format and stores the
        // password by serial.
        return await HandleWhenControlUserActive(ipAddress, serialResponse, password);
    }
    private static ResponseResult<int> GetUserUnauthorizedPasswordResponse(bool passwordFromDb)
    {
        // Both outcomes are Ok results with Data 401; the message tells callers whether the stored
        // or the entered password was rejected.
        return passwordFromDb ?
            ResponseResult.Ok<int>(401, "ControlUserDbPasswordInvalid") :
            ResponseResult.Ok<int>(401, "ControlUserEnteredPasswordInvalid");
    }
    public async Task<ResponseResult<int>> ClaimDeviceWithoutPassword(string ipAddress)
    {
        var isInitialUserActiveResponse = await IsInitialUserActive(ipAddress);
        if (IsConnectionLost(isInitialUserActiveResponse))
        {
            return GetHttpErrorResponse(isInitialUserActiveResponse);
        }

        if (isInitialUserActiveResponse.Data)
        {
            return ResponseResult.Ok<int>(200, $"InitialUserActive");
        }

        // Only a 401 or 403 from the initial-user probe continues, because it means the device has
        // already been claimed by a control user; any other error is returned as "message:code".
        if (isInitialUserActiveResponse?.ErrorType is not ErrorType.HttpError
            || isInitialUserActiveResponse.HttpError is not (401 or 403))
        {
            return ResponseResult.HttpError<int>($"{isInitialUserActiveResponse!.Message}:{isInitialUserActiveResponse.HttpError}",
                                                isInitialUserActiveResponse.HttpError);
        }

        // A stored password for the device serial is tried automatically, with passwordFromDb set
        // so a rejection reports the stored password as invalid.
        var passwordFromDbResponse = await FetchPasswordFromDb(ipAddress);

        if (passwordFromDbResponse.ErrorType is ErrorType.None)
        {
            return await ClaimDeviceWithPassword(ipAddress, passwordFromDbResponse.Data, true);
        }

        // When no stored password is available, the device is reported as claimed by a control
        // user so the caller can ask for a password.
        return ResponseResult.Ok<int>(200, "ControlUserActive");
    }
    public void SyncDevicePasswordHolder(string oldIpAddress, string ipAddress)
    {
        // Keeps the in-memory credential attached to the device after its IP changes.
        credentialService.SyncPasswordHolder(oldIpAddress, ipAddress);
    }
    public async Task LoadCredentialIntoMemory(string serial, string ipAddress)
    {
        // The success flag is discarded, so a failed load is not reported to the caller.
        _ = await credentialService.GetCredentialAndUpdateMemory(ipAddress, serial);
    }
    private async Task<ResponseResult<bool>> IsInitialUserActive(string ip)
    {
        // Puts the initial-user credential into memory for this IP before the site request; if
        // that fails, no device request is made and a 400 is returned.
        var success = credentialService.RefreshCredentialMemoryInitialUser(ip);
        if (!success)
        {
            return ResponseResult.HttpError<bool>("Problem with publishing initial user credentials", 400);
        }

        var deviceSiteResponse = await deviceCommunicationAdapter.GetDeviceSite(ip);
        if (deviceSiteResponse == null)
        {
            return ResponseResult.HttpError<bool>("No deviceSiteResponse from the device", 404);
        }

        // On failure the memory for this IP is reset, and Data stays at its default of false.
        if (deviceSiteResponse.ErrorType != ErrorType.None)
        {
            credentialService.ResetCredentialMemory(ip);
            return ResponseResult.HttpError<bool>(deviceSiteResponse.Message, deviceSiteResponse.HttpError);
        }

        return ResponseResult.Ok<bool>(true, deviceSiteResponse.Message);
    }
    private async Task<ResponseResult<string>> GetDeviceSerial(string ipAddress)
    {
        var deviceIdentityResponse = await deviceCommunicationAdapter.GetDeviceIdentity(ipAddress);
        // A null identity payload is treated like an error, and the result takes the adapter's
        // message and code.
        if (deviceIdentityResponse.ErrorType != ErrorType.None || deviceIdentityResponse.Data == null)
        {
            return ResponseResult.HttpError<string>(deviceIdentityResponse.Message, deviceIdentityResponse.HttpError);
        }

        if (!string.IsNullOrWhiteSpace(deviceIdentityResponse.Data.Serial))
        {
            return ResponseResult.Ok<string>(deviceIdentityResponse.Data.Serial);
        }

        // An identity with no serial still counts as Ok but carries an empty string, which every
        // caller checks with IsNullOrWhiteSpace.
        return ResponseResult.Ok<string>(string.Empty);
    }
    private async Task<bool> SaveCredentialsAndUpdateMemory(string ipAddress, string serial, string password)
    {
        // The DB save comes first because the memory update then loads the credential by serial;
        // if the reload fails, the saved password stays in the DB.
        var successPasswordSave = await credentialService.SavePasswordInDb(serial, password);
        if (!successPasswordSave)
        {
            return false;
        }

        var success = await credentialService.GetCredentialAndUpdateMemory(ipAddress, serial);
        if (!success)
        {
            return false;
        }

        return true;
    }
    private async Task<ResponseResult<bool>> IsControlPasswordValid(string ipAddress, string password)
    {
        // Puts the candidate password into memory as the control-user credential, then the site
        // request decides whether it is valid; unlike the initial-user probe, the memory is not
        // reset on failure.
        credentialService.RefreshCredentialMemoryControlUser(ipAddress, password);

        var deviceSiteResponse = await deviceCommunicationAdapter.GetDeviceSite(ipAddress);
        

        if (deviceSiteResponse.ErrorType != ErrorType.None)
        {
            return ResponseResult.HttpError<bool>(deviceSiteResponse.Message, deviceSiteResponse.HttpError);
        }

        return ResponseResult.Ok<bool>(true, deviceSiteResponse.Message);
    }
    private async Task<ResponseResult<string>> FetchPasswordFromDb(string ipAddress)
    {
        var serialResponse = await GetDeviceSerial(ipAddress);

        // Either an error or an empty serial stops the lookup, because passwords are stored per
        // serial.
        if (string.IsNullOrWhiteSpace(serialResponse.Data) || serialResponse.ErrorType != ErrorType.None)
        {
            return ResponseResult.HttpError<string>(serialResponse.Message, serialResponse.HttpError);
        }

        var passwordFromDb = await credentialService.GetPasswordFromDb(serialResponse.Data);

        // An empty or missing stored password gives a NotFound result, and the caller claims only
        // when ErrorType is None.
        return string.IsNullOrWhiteSpace(passwordFromDb) ?
            ResponseResult.NotFound<string>(string.Empty) :
            ResponseResult.Ok<string>(passwordFromDb);
    }
}
