using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.UsageMark;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class UsageMarkController : BaseController
{
    // >> Dependencies
    IMediator mediator;
    
    
    // >> Constructor 
    public UsageMarkController(IMediator mediator)
    {
        this.mediator = mediator;
    }// UsageMarkController()
    
    
    // >> Public Methods
    

    /// <summary>
    /// Checks whether the device is used by another instance
    /// </summary>
    /// <param name="ip">The IP address of the device.</param>
    /// <returns>200 OK</returns>
    /// <returns>400 BadRequest</returns>
    /// <returns>404 Not found</returns>
    [HttpGet("{ip}/IsUsedByOtherInstance")]
    [ProducesResponseType(200, Type = typeof(CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetStateDeviceInUse(
        [FromRoute]string ip)
    {
        var command = new IsDeviceUsedByOtherInstanceCommand(ip);
        var result = await mediator.Send(command);
        return OkOrError(result);
    }// GetStateDeviceInUse()

    /// <summary>
    /// Sets the usage mark of the device
    /// </summary>
    /// <param name="ip">The IP address of the device.</param>
    /// <param name="newDeviceInUseState">The requested in-use state.</param>
    /// <param name="productionId">The id of the production.</param>
    /// <returns>200 OK</returns>
    /// <returns>400 BadRequest</returns>
    /// <returns>404 Not found</returns>
    [HttpPut("{ip}/SetInUseState/{newDeviceInUseState}/{productionId}")]
    [ProducesResponseType(200, Type = typeof(CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> SetStateDeviceInUse(
        [FromRoute]string ip,
        [FromRoute]bool newDeviceInUseState,
        [FromRoute]int productionId)
    {
        var command = new SetUsageMarkCommand(ip, newDeviceInUseState, productionId);
        var result = await mediator.Send(command);
        return OkOrError(result);
    }// SetStateDeviceInUse()
}
