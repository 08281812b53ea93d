/*
 * Checks a mobile-terminal pairing request before its handler runs and returns early on the first
 * check that fails. The base station must be online and stored in the repository. Its terminal
 * list and its pairable-terminal list must both be fetched from the device at the stored IP
 * address. The requested UID must appear in at least one of those lists, and the connected
 * terminals must number fewer than the station's maximum capacity. Only then is the next step
 * invoked.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.MobileTerminal;

public class PairValidationPipelineBehaviour(
    IProductionContextService contextService,
    IDeviceCommunicationAdapter communicationAdapter,
    IDeviceApiHubRepository deviceApiHubRepository)
    : IPipelineBehavior<PairMobileTerminalCommand, ResponseResult<int>>
{
    private readonly IProductionContextService _contextService = contextService;
    private readonly IDeviceCommunicationAdapter _communicationAdapter = communicationAdapter;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository = deviceApiHubRepository;

    public async Task<ResponseResult<int>> Handle(PairMobileTerminalCommand request,
        RequestHandlerDelegate<ResponseResult<int>> next,
        CancellationToken cancellationToken)
    {
        // Online state is checked first, so an offline station returns before any repository or
        // device call is made.
        if (!await _contextService.IsDeviceOnline(request.BaseStationId))
            return ResponseResult.ValidationError(-1, "api_error_basestation_must_be_online");

        var baseStation = await _deviceApiHubRepository.GetBaseStation(request.BaseStationId);
        if (baseStation == null)
            return ResponseResult.NotFound<int>("api_error_basestation_does_not_exist_in_db");

        var mobileTerminalsResponse = await _communicationAdapter.GetMobileTerminals(baseStation.IpAddress);
        // An adapter error is mapped into this command's response type with its error type,
        // message and HTTP error kept, so the device's own failure reaches the caller.
        if (mobileTerminalsResponse.ErrorType != ErrorType.None)
            return ResponseResult.MapResponse(mobileTerminalsResponse.ErrorType, mobileTerminalsResponse.Message,
                mobileTerminalsResponse.HttpError, 0);

        var pairableTerminalsResponse =
            await _communicationAdapter.GetPairableMobileTerminals(baseStation.IpAddress);
        if (pairableTerminalsResponse.ErrorType != ErrorType.None)
            return ResponseResult.MapResponse(pairableTerminalsResponse.ErrorType, pairableTerminalsResponse.Message,
                pairableTerminalsResponse.HttpError, 0);


        var pairableTerminals = pairableTerminalsResponse.Data;
        var mobileTerminals = mobileTerminalsResponse.Data;

        if (mobileTerminals == null || pairableTerminals == null)
            return ResponseResult.NotFound<int>("api_error_mobile_terminals_not_found");

        // The UID is matched against MtUid in the terminal list and against Uid in the pairable
        // list, so a terminal that is present in only one of the two lists still passes.
        var isInMobileTerminalList = mobileTerminals.Exists(x => x.MtUid == request.Uid);
        var isInPairableDevicesList = pairableTerminals.Exists(x => x.Uid == request.Uid);

        if (!isInMobileTerminalList && !isInPairableDevicesList)
            return ResponseResult.NotFound<int>(
                "api_error_mobile_terminal_with_uid_not_found");

        var maxCapacity = baseStation.GetMaxCapacity();
        // Capacity counts only terminals marked connected in the full list. With a maximum of 4, 4
        // connected terminals reject the request and 3 let it continue.
        var connectedTerminals = mobileTerminals.Count(x => x.Connected);

        if (maxCapacity <= connectedTerminals)
            return ResponseResult.ValidationError(-1, "api_error_capacity_reached");

        return await next();
    }
}
