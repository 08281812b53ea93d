/*
 * Handles a frequency-scan configuration SSE event. The antenna port id is taken from the resource
 * URL, the new settings are broadcast through the device API notifier, and the matching entry in
 * the base station's stored RF scan configuration is updated and saved. When that entry's RBW,
 * sweep time or reference level differs from the payload, an empty live-data event is also mapped
 * by the RF scan service and sent.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public partial class FrequencyScanConfigSseEventHandler : BaseStationSseEventHandler<FrequencyScanConfig>, IFrequencyScanConfigSseEventHandler
{
    private readonly IDeviceApiNotifier _deviceApiNotifier;
    private readonly IRfScanService _rfScanService;
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public FrequencyScanConfigSseEventHandler(IDeviceApiNotifier deviceApiNotifier,
        IRfScanService rfScanService,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<FrequencyScanConfigSseEventHandler> logger,
        IDeviceApiHubRepository repository) : base(logger, repository)
    {
        _deviceApiNotifier = deviceApiNotifier;
        _rfScanService = rfScanService;
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    /// <summary>
    /// The pattern is not anchored, so it matches anywhere in the URL. For
    /// "/api/rf/scan/A1/0/config" the antennaPortId group is "A1", and the middle segment must be
    /// digits.
    /// </summary>
    [GeneratedRegex(@"/api/rf/scan/(?<antennaPortId>\w+)/\d+/config")]
    private partial Regex GetAntennaPortIdRegex();

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, FrequencyScanConfig data, BaseStationDto baseStation)
    {
        _logger.LogDebug("frequency scan config url {Url}", sseMessage.Event.ResourceUrl);
        var match = GetAntennaPortIdRegex().Match(sseMessage.Event.ResourceUrl);
        // An unmatched URL is logged and ends handling before any notification or save.
        if (!match.Success)
        {
            _logger.LogError("{Source}: Could not parse antennaPortId from url {Url}",
                nameof(FrequencyScanConfigSseEventHandler), sseMessage.Event.ResourceUrl);
            return;
        }
        var antennaPortId = match.Groups["antennaPortId"].Value;
        // The result event carries the id converted by AntennaPortIdentifier, while the live-data
        // event below uses the raw matched string.
        var frequencyScanConfigResult = new FrequencyScanConfigResult
        {
            BaseStationId = sseMessage.BaseStationId,
            AntennaPortId = new AntennaPortIdentifier(antennaPortId).Value,
            FrequencyScanSettings = data
        };
        await _deviceApiNotifier.FrequencyScanSettingsEvent(frequencyScanConfigResult);
        // If there is no configuration list or no entry for this port, the settings event has
        // still been sent, but nothing is compared or saved.
        var scanConfig = baseStation?.RfScanConfiguration?.FirstOrDefault(x =>
            x.AntennaPortId == new AntennaPortIdentifier(antennaPortId).Value);
        if (scanConfig is not null)
        {
            // The comparison has to run before the three assignments below, which would otherwise
            // make the values equal.
            if (scanConfig.Rbw != data.Rbw || scanConfig.SweepTime != data.SweepTime || scanConfig.RefLevel != data.RefLevel)
            {
                //only resend live data event when scanConfig is different from configChange
                var frequencyScanLiveData = new FrequencyScanLiveData
                {
                    BaseStationId = sseMessage.BaseStationId,
                    AntennaPortId = antennaPortId,
                    Data = []
                };
                var frequencyScanLiveDataResult = _rfScanService.MapProperties(frequencyScanLiveData);
                await _deviceEventsNotificationSender.FrequencyScanChanged(frequencyScanLiveDataResult);
            }
            
            scanConfig.RefLevel = data.RefLevel;
            scanConfig.Rbw = data.Rbw;
            scanConfig.SweepTime = data.SweepTime;
            await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        }
    }
}
