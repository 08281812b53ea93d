/*
 * Forwards live frequency-scan data from an SSE event. The payload is stamped with the message's
 * base station id and an antenna port id read from the resource URL, then mapped by the RF scan
 * service and sent as a FrequencyScanChanged event; nothing is saved.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class FrequencyScanSseEventHandler : BaseStationSseEventHandler<FrequencyScanLiveData>, IFrequencyScanSseEventHandler
{
    private readonly IRfScanService _rfScanService;
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly int ScanUrlPrefixLength;

    public FrequencyScanSseEventHandler(IRfScanService rfScanService, IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<FrequencyScanSseEventHandler> logger,
        IDeviceApiHubRepository repository) : base(logger, repository)
    {
        _rfScanService = rfScanService;
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        // "/api/rf/scan/" is 13 characters long, so index 13 is the first character after the
        // prefix.
        ScanUrlPrefixLength = "/api/rf/scan/".Length;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, FrequencyScanLiveData data, BaseStationDto baseStation)
    {
        data.BaseStationId = sseMessage.BaseStationId;
        if (sseMessage.Event.ResourceUrl.Length <= ScanUrlPrefixLength)
        {
            _logger.LogError("Resource URL is not valid");
            return;
        }

        // Only that one character becomes the port id: for a URL starting "/api/rf/scan/2" the id
        // is "2". The length check above guarantees that index 13 exists.
        data.AntennaPortId = sseMessage.Event.ResourceUrl[ScanUrlPrefixLength].ToString();
        var frequencyScanLiveDataResult = _rfScanService.MapProperties(data);
        await _deviceEventsNotificationSender.FrequencyScanChanged(frequencyScanLiveDataResult);
    }
}
