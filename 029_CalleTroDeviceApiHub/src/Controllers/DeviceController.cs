using CalleTro.DeviceApiHub.Application.Devices.Commands;
using CalleTro.DeviceApiHub.BaseStation.Application.Queries;
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Requests;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.Controllers;

/// <summary>
/// Represents the Device API controller.
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class DeviceController : BaseController
{
    private readonly IMediator _mediator;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceController"/> class.
    /// </summary>
    /// <param name="mediator">The mediator instance.</param>
    public DeviceController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Searches for a device at the given IP address.
    /// </summary>
    /// <param name="request">The request containing the device IP address.</param>
    /// <returns>The result of the device search.</returns>
    /// <response code="201">Returns the result of the device search.</response>
    /// <response code="400">Returns if the search encounters an error.</response>
    /// <response code="404">Returns if the device is not found.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpPost("search")]
    [ProducesResponseType(typeof(ResponseResult<int>), StatusCodes.Status201Created)]
    [ProducesResponseType(typeof(ResponseResult<int>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ResponseResult<int>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> SearchDevice([FromBody] DeviceAddRequest request)
    {
        var id = await _mediator.Send(new SearchDeviceCommand(request.IpAddress));

        return CreatedOrError(nameof(SearchDevice), new { id = id.Data }, id);
    }

    /// <summary>
    /// Get the DPC set for the base station.
    /// </summary>
    /// <param name="ip">The base station IP address.</param>
    /// <returns>The DPC set for the base station.</returns>
    [HttpGet("{ip}")]
    [ProducesResponseType(typeof(DpcBaseStationDto), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetDeviceByIp([FromRoute] string ip)
    {
        var device = await _mediator.Send(new GetDeviceByIpQuery(ip));

        return OkOrError(device);
    }

    /// <summary>
    /// Identifies the device with the specified ID.
    /// </summary>
    /// <param name="id">The ID of the device to identify.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    /// <response code="200">Returns true if the device is successfully identified.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpPut("identify")]
    [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> Identify(int id)
    {
        var result = await _mediator.Send(new IdentifyCommand(id));

        return OkOrError(result);
    }

    /// <summary>
    /// Accept certificate removal in SSCv2 device
    /// </summary>
    /// <param name="ip">The device IP address.</param>
    /// <response code="200">Returns true if the device is successfully re-setup.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpPut("acceptCertificateRemoval")]
    [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> AcceptCertificateRemoval(string ip)
    {
        var result = await _mediator.Send(new AcceptCertificateRemovalCommand(ip));

        return OkOrError(result);
    }
}
