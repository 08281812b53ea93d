/*
 * Checks whether an IP address belongs to a reachable base station. The handler first validates
 * the address format, then asks the device for its identity, retrying only on a 503 internal
 * error. It accepts the device only if the reported product name matches BsStandardName, ignoring
 * case. Each failing stage returns its own error key.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;

namespace CalleTro.DeviceApiHub.Application.Devices.Commands;



public class SearchDeviceCommand : IRequestWrapper<bool>
{
    public string IpAddress { get; }

    public SearchDeviceCommand(string ipAddress)
    {
        IpAddress = ipAddress;
    }

}

public class SearchDeviceCommandHandler : IHandlerWrapper<SearchDeviceCommand, bool>
{
    private readonly IIpAddressValidator _validator;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private const string BsStandardName = "spectera-base-station";

    public SearchDeviceCommandHandler(IDeviceCommunicationAdapter deviceCommunicationAdapter, IIpAddressValidator validator)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _validator = validator;
    }

    public async Task<ResponseResult<bool>> Handle(SearchDeviceCommand request, CancellationToken cancellationToken)
    {
        #region [ Ip Param Validation ]

        if (!_validator.IsValid(request.IpAddress))
        {
            return ResponseResult.ValidationError(false, "api_error_ip_address_invalid_pattern");
        }

        #endregion [ Ip Param Validation ]

        #region [ device identity retrival and validation ]

        int retries = 0;
        ResponseResult<DeviceIdentity> identityResult;

        // Makes at most three calls, with no pause between them. The loop repeats only while the
        // result is an InternalError with HttpError 503; any other result, success included, stops
        // it. For example, three 503 results end the loop after the third call, keeping that
        // error.
        do
        {
            identityResult = await _deviceCommunicationAdapter.GetDeviceIdentity(request.IpAddress);
            if (identityResult.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.InternalError || identityResult.HttpError != 503)
                break;

        } while (++retries < 3);
        

        //response with error description and statusCode
        if (identityResult.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.None)
        {
            // Any error type still present after the retries, not only 503, is reported as
            // NotFound.
            return ResponseResult.NotFound<bool>("api_error_basestation_cannot_connect_with_device");
        }
        
        // A null Data or Product compares as null, so it fails this check just like a wrong name.
        if (identityResult.Data?.Product?.ToLower() != BsStandardName)
        {
            return ResponseResult.ValidationError<bool>("api_error_basesation_device_not_bs");
        }

        return ResponseResult.Ok(true);

        #endregion [ device identity retrival and validation ]
    }
}
