using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Commands;
using CalleTro.Production.Application.Queries;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Api.Controllers;

/// <summary>
/// StageProductionController
/// </summary>
/// <param name="mediator">The mediator</param>

[ApiController]
[Route("api/[module]/[controller]")]
public class StageProductionController(IMediator mediator) : BaseController
{
    /// <summary>
    /// Get all stage productions
    /// </summary>
    /// <returns>IEnumerable of StageProductions</returns>
    [HttpGet]
    [ProducesResponseType(200, Type = typeof(IEnumerable<StageProductionDto>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetStageProductions()
    {
        var result = await mediator.Send(new GetAllStageProductionsQuery());
        return base.OkOrError(result);
    }

    /// <summary>
    /// Get a stage production by id
    /// </summary>
    /// <param name="id">The stage production id</param>
    /// <returns>Response with StageProductionDto</returns>
    [HttpGet("{id}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetStageProduction(int id)
    {
        var result = await mediator.Send(new GetStageProductionQuery(id));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Create a new stage production
    /// </summary>
    /// <param name="newStageProduction">The new production</param>
    /// <returns>An action result</returns>
    [HttpPost]
    [ProducesResponseType(201, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> CreateStageProduction([FromBody] StageProductionBaseDto newStageProduction)
    {
        var result = await mediator.Send(new AddProductionCommand(newStageProduction.Icon, newStageProduction.Name));
        return base.CreatedOrError(nameof(CreateStageProduction), new { id = result.Data?.Id }, result);
    }

    /// <summary>
    /// Updates a stage production
    /// </summary>
    /// <param name="id">The id of the production to update</param>
    /// <param name="stageProduction">The new productions info</param>
    /// <returns>An action result or OK</returns>
    [HttpPut("{id}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> UpdateStageProduction(int id, [FromBody] StageProductionBaseDto stageProduction)
    {
        var result = await mediator.Send(new UpdateProductionCommand(id, stageProduction.Name, stageProduction.Icon));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Update production state
    /// </summary>
    /// <param name="id">The id of the production to update.</param>
    /// <param name="productionState">New production state.</param>

    [HttpPut("{id}/{productionState}")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]

    public async Task<IActionResult> ChangeStageProductionState(int id, string productionState)
    {
        var result = await mediator.Send(new UpdateProductionStateCommand(id, productionState));

        return base.OkOrError(result);
    }


    /// <summary>
    /// Deletes a StageProduction
    /// </summary>
    /// <param name="id">The StageProductions's id</param>
    /// <returns>An action result or OK</returns>
    [HttpDelete("{id}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> DeleteStageProduction(int id)
    {
        var result = await mediator.Send(new DeleteProductionCommand(id));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Duplicate a StageProduction
    /// </summary>
    /// <param name="id">The StageProductions's id</param>
    /// <returns>The new StageProductiondto</returns>
    [HttpPost("{id}")]
    [ProducesResponseType(201, Type = typeof(StageProductionDto))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<StageProductionDto>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> DuplicateStageProduction(int id)
    {
        var result = await mediator.Send(new DuplicateProductionCommand(id));

        return base.CreatedOrError(nameof(DuplicateStageProduction), new { id = result.Data?.Id }, result);
    }

    /// <summary>
    /// Restore a StageProduction
    /// </summary>
    /// <param name="id">The StageProductions's id</param>
    /// <returns>The restored StageProductiondto</returns>
    [HttpPost("restore/{id}")]
    [ProducesResponseType(201, Type = typeof(StageProductionDto))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> RestoreStageProduction(int id)
    {
         var result = await mediator.Send(new RestoreProductionCommand(id));

        return base.CreatedOrError(nameof(RestoreStageProduction), new { id = result.Data?.Id }, result);
    }

    // Devices

    /// <summary>
    /// Add a Mobile terminal to production device list
    /// </summary>
    /// <param name="productionId">Production id</param>
    /// <param name="deviceId">device id</param>
    /// <param name="mobileTerminalId">mobile terminal id</param>

    [HttpPut("{productionId}/device/{deviceId}/mobileTerminal/{mobileTerminalId}")]
    public async Task<IActionResult> AddMobileTerminalToProduction(int productionId, int deviceId, int mobileTerminalId)
    {
        var result = await mediator.Send(new AssignMobileTerminalToProductionCommand(productionId, deviceId, mobileTerminalId));
        return base.OkOrError(result);
    }


    /// <summary>
    /// Remove mobile terminal from production List
    /// </summary>
    /// <param name="productionId">production id</param>
    /// <param name="deviceId">device id</param>
    /// <param name="mobileTerminalId">mobile terminal id</param>
    [HttpDelete("{productionId}/device/{deviceId}/mobileTerminal/{mobileTerminalId}")]
    public async Task<IActionResult> RemoveMobileTerminalFromProduction(int productionId, int deviceId, int mobileTerminalId)
    {
        var result = await mediator.Send(new RemoveMobileTerminalFromProductionCommand(productionId, deviceId, mobileTerminalId));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Set Mobile terminal device sorting
    /// </summary>
    /// <param name="productionId">Production id</param>
    /// <param name="mappedDevice">Mapped device list</param>

    [HttpPut("{productionId}/updateDeviceSorting")]
    public async Task<IActionResult> UpdateDeviceSorting(int productionId, [FromBody] List<MappedDevice> mappedDevice)
    {
        var result = await mediator.Send(new UpdateMappedDeviceCommand(productionId, mappedDevice));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Set Soloeffect
    /// </summary>
    /// <param name="productionId">Production id</param>
    
    [HttpPut("{productionId}/SetSoloControl")]
    public async Task<IActionResult> SetSoloControl(int productionId)
    {
        var result = await mediator.Send(new SetSoloControlCommand(productionId));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Unset Soloeffect
    /// </summary>
    /// <param name="productionId">Production id</param>

    [HttpPut("{productionId}/UnsetSoloControl")]
    public async Task<IActionResult> UnsetSoloControl(int productionId)
    {
        var result = await mediator.Send(new UnsetSoloControlCommand(productionId));
        return base.OkOrError(result);
    }

    /// <summary>
    /// Get solo control state
    /// </summary>
    /// <param name="productionId">Production id</param>

    [HttpGet("{productionId}/GetSoloControl")]
    public async Task<IActionResult> GetSoloControl(int productionId)
    {
        var result = await mediator.Send(new GetSoloControlCommand(productionId));
        return base.OkOrError(result);
    }
}
