/*
 * Base for classes that talk to devices, turning a failed async call into a failed ResponseResult
 * instead of a thrown exception. CheckForExceptions logs the exception and returns default data,
 * the exception message and status 500.
 */
using System.Net;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.BuildingBlocks.Contracts.Enums;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Shared.Base;

public abstract class DeviceBaseCreator
{
    protected readonly ILogger<DeviceBaseCreator> _logger;

    protected DeviceBaseCreator(ILogger<DeviceBaseCreator> logger)
    {
        _logger = logger;
    }

    protected async Task<ResponseResult<T>> CheckForExceptions<T>(Func<Task<ResponseResult<T>>> function)
    {
        try
        {
            return await function();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, ex.Message);
            return new ResponseResult<T>(default, ex.Message, ErrorType.HttpRequestException, (int)HttpStatusCode.InternalServerError);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return new ResponseResult<T>(default, ex.Message, ErrorType.ExceptionError, (int)HttpStatusCode.InternalServerError);
        }
    }
}
