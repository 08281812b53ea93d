/*
 * Lets a controller action run only when the base station named by the "baseStationId" query value
 * or route value is online, as reported by the production context service. The id is read first, a
 * missing or zero id is rejected with a 404 carrying a validation error, and only then is the
 * service asked about the device. When it is online the pipeline continues; otherwise the action
 * is skipped and a second 404 explains why.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace CalleTro.DeviceApiHub.Shared.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class DeviceOnlineRequiredAttribute : Attribute, IAsyncActionFilter
{
    private readonly IProductionContextService _productionContextService;
    
    private const string BaseStationIdParam = "baseStationId";

    public DeviceOnlineRequiredAttribute(IProductionContextService productionContextService)
    {
        _productionContextService = productionContextService;
    }
    
    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        var baseStationId = 0;

        // The query string wins over route data: with "?baseStationId=abc" TryParse leaves 0, and
        // the route value is never consulted.
        if (context.HttpContext.Request.Query.ContainsKey(BaseStationIdParam))
        {
            int.TryParse(context.HttpContext.Request.Query[BaseStationIdParam].ToString(), out baseStationId);
        }
        else if (context.RouteData.Values.TryGetValue(BaseStationIdParam, out var value) && value != null)
            int.TryParse(value.ToString(), out baseStationId);

        // Missing, unparsable and zero ids all end up as 0 here, so the service is never called
        // with them.
        if (baseStationId == default)
        {
            context.Result = new NotFoundObjectResult(new ResponseResult<bool>(
                false, 
                "api_error_basestation_id_is_not_valid", 
                ErrorType.BaseStationIdIsRequired,
                0
            ));
            return;
        }
        
        if (await _productionContextService.IsDeviceOnline(baseStationId))
        {
            await next();
            // Returning after next() keeps the offline result below from overwriting the executed
            // action's result.
            return;
        }
        
        context.Result = new NotFoundObjectResult(new ResponseResult<bool>(
            false, 
            "api_error_basestation_must_be_online", 
            ErrorType.DeviceMustBeOnline,
            0
        ));
    }
}
