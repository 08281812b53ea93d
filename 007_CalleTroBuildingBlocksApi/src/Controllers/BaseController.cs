/*
 * Turns an action's return value into an HTTP result. When the value implements IResponseResult,
 * its HTTP error code and error type choose the status code. Otherwise the standard Ok or
 * CreatedAtAction result is returned. Both public helpers share GetStatusCode, which lets the
 * error type override the code.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.BuildingBlocks.Api.Controllers;

public class BaseController : ControllerBase
{
    /// <summary>
    /// Must use this method instead of base action method.
    /// </summary>
    /// <param name="value">Response result interface</param>
    [NonAction]
    public ObjectResult OkOrError(object value)
    {
        var objectResult = new ObjectResult(value);

        if (value is IResponseResult responseResult)
        {
            var code = responseResult.GetHttpError();
            // When GetHttpError returns 0, the default 200 is used before the error type is
            // applied, so ErrorType.NotFound still turns it into 404.
            var statusCode = code == 0 ? 200 : code;
            objectResult.StatusCode = GetStatusCode(responseResult.ErrorType, statusCode);

            return objectResult;
        }

        return Ok(value);
    }

    /// <summary>
    /// Must use this method instead of base action method.
    /// </summary>
    /// <param name="actionName">Action name</param>
    /// <param name="routeValues">Route parameters</param>
    /// <param name="value">Response result interface</param>
    [NonAction]
    public CreatedAtActionResult CreatedOrError(string actionName, object routeValues, object value)
    {
        var createdAtAction = new CreatedAtActionResult(actionName, null, routeValues, value);

        if (value is IResponseResult responseResult)
        {
            var code = responseResult.GetHttpError();
            var statusCode = code == 0 ? 201 : code;
            createdAtAction.StatusCode = GetStatusCode(responseResult.ErrorType, statusCode);
            // Route values are dropped on this path, unlike the CreatedAtAction fallback below,
            // which keeps them.
            createdAtAction.RouteValues = null;

            return createdAtAction;
        }

        return CreatedAtAction(actionName, routeValues, value);
    }

    private static int? GetStatusCode(ErrorType errorType, int statusCode)
    {
        var code = statusCode;
        // NotFound maps to 404, and ValidationError and BusinessError map to 400.
        // AuthorizationError, BadRequest, None and any other type keep the passed code, so
        // BadRequest with a code of 0 in OkOrError stays 200.
        switch (errorType)
        {
            case ErrorType.NotFound:
                code = 404;
                break;
            case ErrorType.ValidationError:
                code = 400;
                break;
            case ErrorType.BusinessError:
                code = 400;
                break;
            case ErrorType.AuthorizationError:
            case ErrorType.BadRequest:
                code = statusCode;
                break;
            case ErrorType.None:
            default:
                break;
        }

        return code;
    }
}
