/*
 * Exposes device matching as calls that publish message-bus events or query status, returning
 * results wrapped as OK responses. Starting matching picks the devices, publishes one hardware
 * validation event per device and hands back a new process id for each. Push, pull and skip
 * publish a single event for one device, process and production. The status query asks the
 * matching state side for each process id in turn.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Contracts.Requests;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Core.Events;
using MassTransit;

namespace CalleTro.Matching;

public class DeviceMatchingService: CalleTro.Matching.Contracts.Interfaces.IDeviceMatchingService
{
    private readonly IPublishEndpoint _publishEndpoint;
    private readonly IRequestClient<GetMatchingStatus> _matchingStatusClient;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    
    public DeviceMatchingService(IPublishEndpoint publishEndpoint, IRequestClient<GetMatchingStatus> matchingStatusClient, 
        IDeviceApiHubRepository deviceApiHubRepository)
    {
        _publishEndpoint = publishEndpoint;
        _matchingStatusClient = matchingStatusClient;
        _deviceApiHubRepository = deviceApiHubRepository;
    }

    public async Task<ResponseResult<List<MatchingStateResponse>>> GetMatchingStatus(List<Guid> processesUids)
    {
        List<MatchingStateResponse> responseData = new List<MatchingStateResponse>();
        // Requests run one after another, each awaited before the next, so the total time grows
        // with the number of ids; an empty list gives an OK result with an empty list.
        foreach (var processUid in processesUids)
        {
            var response = await _matchingStatusClient.GetResponse<MatchingState>(new GetMatchingStatusReceived()
            {
                ProcessId = processUid
            });

            // A null status or message in the reply becomes an empty string, and the reply is
            // tagged with the process id that was asked for.
            MatchingStateResponse matchingStateResponse = new MatchingStateResponse(response.Message.Status ?? string.Empty, 
                response.Message.Message ?? string.Empty, processUid);

            responseData.Add(matchingStateResponse);
        }
        
        return ResponseResult.Ok(responseData);
    }

    public async Task<ResponseResult<List<StartDeviceMatchingResponse>>> StartDeviceMatchingAsync(int productionId, List<int> deviceIds)
    {
        List<StartDeviceMatchingResponse> startedProcesses = new();
        // Both a null and an empty list fall back to the base stations of the production, so an
        // empty list with production 7 starts matching for every base station found for 7.
        var ids = deviceIds?.Count > 0
            ? deviceIds
            : (await _deviceApiHubRepository.GetBaseStationsByProductionId(productionId)).Select(x => x.Id);

        foreach (var deviceId in ids)
        {
            // Each device gets its own process id, which the response pairs with that device id.
            var processUid = Guid.NewGuid();
            var hardwareValidationEvent = new HardwareValidationEvent()
            {
                DeviceId = deviceId,
                ProcessId = processUid,
                ProductionId = productionId
            };

            // Each event is published before its response entry is added, so if a later publish
            // throws, earlier events are already sent but no result is returned.
            await _publishEndpoint.Publish(hardwareValidationEvent);
            startedProcesses.Add(new StartDeviceMatchingResponse(deviceId, processUid, productionId));
        }

        return ResponseResult.Ok(startedProcesses, "Matching process started");
    }

    public async Task<ResponseResult<bool>> PushConfiguration(int deviceId, Guid processUid, int productionId)
    {
        var pushConfigurationEvent = new PushConfigurationEvent()
        {
            ProcessId = processUid,
            DeviceId = deviceId,
            ProductionId = productionId
        };

        // The result is true once the event is published; it does not wait for the configuration
        // to reach the device.
        await _publishEndpoint.Publish(pushConfigurationEvent);
        return ResponseResult.Ok(true);
    }
    
    public async Task<ResponseResult<bool>> PullConfiguration(int deviceId, Guid processUid, int productionId)
    {
        var pullConfigurationEvent = new PullConfigurationEvent()
        {
            ProcessId = processUid,
            DeviceId = deviceId,
            ProductionId = productionId
        };

        await _publishEndpoint.Publish(pullConfigurationEvent);
        return ResponseResult.Ok(true);
    }

    public async Task<ResponseResult<bool>> SkipDevice(int deviceId, Guid processUid, int productionId)
    {
        SkipDeviceMatchingEvent skip = new()
        {
            DeviceId = deviceId,
            ProductionId = productionId,
            ProcessId = processUid
        };
        
        await _publishEndpoint.Publish(skip);
        return ResponseResult.Ok(true);
    }
}
