/*
 * Lists the firmware files recorded in the firmware repository. The query carries no parameters.
 * The handler wraps whatever list the repository returns in an Ok response without filtering,
 * sorting or checking it, so an empty list is still a successful result.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Application.Firmware.Queries;

public class FirmwareFilesQuery : IRequestWrapper<List<FirmwareFileInfoDto>>
{
}

public class FirmwareFilesQueryHandler : IHandlerWrapper<FirmwareFilesQuery, List<FirmwareFileInfoDto>>
{
    private readonly IFirmwareRepository _firmwareFileRepository;

    public FirmwareFilesQueryHandler(IFirmwareRepository firmwareFileRepository)
    {
        _firmwareFileRepository = firmwareFileRepository;
    }

    public async Task<ResponseResult<List<FirmwareFileInfoDto>>> Handle(FirmwareFilesQuery request,
        CancellationToken cancellationToken)
    {
        var firmwareFiles = await _firmwareFileRepository.GetFirmwareFiles();
        return ResponseResult.Ok(firmwareFiles);
    }
}
