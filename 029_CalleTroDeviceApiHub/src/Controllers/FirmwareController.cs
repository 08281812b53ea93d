using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Firmware.Commands;
using CalleTro.DeviceApiHub.Application.Firmware.Queries;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.DataAccess.Requests;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.Controllers;

/// <summary>
/// Controller for managing firmware.
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class FirmwareController : BaseController
{
    private readonly IMediator _mediator;

    /// <summary>
    /// Initializes a new instance of the <see cref="FirmwareController"/> class.
    /// </summary>
    /// <param name="mediator">The mediator instance.</param>
    public FirmwareController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Gets a list of firmware file infos asynchronously.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    /// <response code="200">Returns a list of files.</response>
    /// <response code="400">Bad request if the query is invalid.</response>
    /// <response code="404">Bad request if the file not found.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpGet]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetFirmwareFileInfos()
    {
        var result = await _mediator.Send(new FirmwareFilesQuery());

        return OkOrError(result);
    }
    
    /// <summary>
    /// Gets the firmware update state info for the specified device.
    /// </summary>
    /// <param name="deviceId">The ID of the device.</param>
    /// <returns>The firmware update state info.</returns>
    [HttpGet("update/info/{deviceId}")]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IEnumerable<FirmwareFileInfoDto>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetFirmwareUpdateStateInfo(int deviceId)
    {
        var result = await _mediator.Send(new FirmwareInfoQuery(deviceId));

        return OkOrError(result);
    }
    
    /// <summary>
    /// Uploads a firmware file asynchronously.
    /// </summary>
    /// <param name="uploadFile">
    /// The file upload request.<br/>
    /// Content-Type: multipart/form-data<br/>
    /// Content-Disposition: form-data; name="File"; filename="XO233432-draught-44-b2d2.sscv2"
    /// </param>
    /// <returns>A task representing the asynchronous operation.</returns>
    /// <response code="201">Firmware file uploaded successfully.</response>
    /// <response code="400">Bad request if the uploaded file is not valid.</response>
    /// <response code="500">If an internal error occurs.</response>
    [DisableRequestSizeLimit]
    [RequestFormLimits(MultipartBodyLengthLimit = int.MaxValue, ValueLengthLimit = int.MaxValue)]
    [HttpPost]
    [ProducesResponseType(typeof(ResponseResult<bool>), StatusCodes.Status201Created)]
    [ProducesResponseType(typeof(ResponseResult<bool>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> UploadFirmwareFile([FromForm] FileUploadRequest uploadFile)
    {
        var id = await _mediator.Send(new FirmwareFileUploadCommand(uploadFile.File));

        return CreatedOrError(nameof(UploadFirmwareFile), new { name = uploadFile.File?.FileName }, id);
    }

    /// <summary>
    /// Initiates a firmware update process for the specified device.
    /// </summary>
    /// <param name="deviceId">The ID of the device.</param>
    /// <returns>The update operation result.</returns>
    /// <response code="200">Returns true (succeeded) / false (failed). Update request asynchronously forwarded onto base station.</response>
    /// <response code="400">Bad request if the request is invalid.</response>
    /// <response code="404">Bad request if the file not exist.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpPut("update/{deviceId}")]
    [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(bool), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(bool), StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> FirmwareUpdateByDeviceId(int deviceId, [FromBody] FirmwareUpdateRequest request)
    {
        var result = await _mediator.Send(new FirmwareUpdateCommand(deviceId, request.FirmwareFileId));

        return OkOrError(result);
    }

    /// <summary>
    /// Clears the firmware state for the specified device.
    /// </summary>
    /// <param name="deviceId">The ID of the device.</param>
    /// <returns>The status of the operation.</returns>
    /// <response code="200">Returns true (succeeded) / false (failed). Firmware state reset to default values.</response>
    /// <response code="400">Bad request if the device ID is invalid.</response>
    /// <response code="404">If the device with  the specified ID is not found.</response>
    /// <response code="500">If an internal error occurs.</response>
    [HttpPut("clearState/{deviceId}")]
    [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(bool), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(bool), StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> ClearStateByDeviceId(int deviceId)
    {
        var result = await _mediator.Send(new ClearFirmwareStateCommand(deviceId));

        return OkOrError(result);
    }
}
