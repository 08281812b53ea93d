/*
 * Turns base-station and mobile-terminal events into outbound notifications on two notifiers. Most
 * events go straight to the SSCv2 notifier as typed messages. Mobile-terminal changes and
 * device-property changes are instead pushed into two synchronized Rx subjects and batched in time
 * windows per base station. Property changes travel as delegates that patch a DpcBaseStationDto.
 * After each window, the delegates for one station are applied in order to a fresh DTO built from
 * the production context state, and the DTO is sent through the device API notifier. Both
 * pipelines are wired in the constructor, so they run for the lifetime of the instance.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CalleTro.BuildingBlocks.Application.Factories;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Extensions;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using static CalleTro.DeviceApiHub.Contracts.Models.Interference;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.Application.Factories;

public class DeviceEventsNotificationSender : IDeviceEventsNotificationSender
{
    /// <summary>
    /// Input of the mobile-terminal pipeline; each item pairs the base station id (Item1) with the
    /// changed terminal (Item2).
    /// </summary>
    private readonly ISubject<Tuple<int, MobileTerminalDto>> _mobileTerminalsChangedSubject;

    /// <summary>
    /// Input of the device-property pipeline; each item pairs the base station snapshot with a
    /// delegate that copies the changed properties into a diff DTO.
    /// </summary>
    private readonly ISubject<Tuple<BaseStationDto, Action<DpcBaseStationDto>>> _devicePropertyChangedSubject;

    private readonly ISscv2Notifier _sscv2Notifier;

    private readonly IDeviceApiNotifier _deviceApiNotifier;

    private readonly IProductionContextService _productionContextService;

    private readonly ISchedulerFactory _schedulerFactory;

    private readonly IOptions<DeviceEventsPipelineSettings> _pipelineSettings;

    private readonly ILogger<DeviceEventsNotificationSender> _logger;

    /// <summary>
    /// Structured-logging template passed to the payload log helpers; the placeholder is filled by
    /// the message or DTO given alongside it.
    /// </summary>
    private const string Payload = "{Payload}";

    public DeviceEventsNotificationSender(ISscv2Notifier sscv2Notifier,
        IDeviceApiNotifier deviceApiNotifier,
        IProductionContextService productionContextService,
        ISchedulerFactory schedulerFactory,
        IOptions<DeviceEventsPipelineSettings> pipelineSettings,
        ILogger<DeviceEventsNotificationSender> logger
    )
    {
        _sscv2Notifier = sscv2Notifier;
        _deviceApiNotifier = deviceApiNotifier;
        _logger = logger;
        _productionContextService = productionContextService;
        _schedulerFactory = schedulerFactory;
        _pipelineSettings = pipelineSettings;
        // Subject.Synchronize serializes OnNext calls from concurrent callers, because GroupBy and
        // Buffer expect notifications not to overlap; observers are notified on the factory's
        // default scheduler.
        _mobileTerminalsChangedSubject = Subject.Synchronize(new Subject<Tuple<int, MobileTerminalDto>>(), _schedulerFactory.Default);
        _devicePropertyChangedSubject = Subject.Synchronize(new Subject<Tuple<BaseStationDto, Action<DpcBaseStationDto>>>(), _schedulerFactory.Default);
        // The subscriptions are set up here because plain subjects do not replay; any item pushed
        // before subscription would be dropped.
        InitializeMobileTerminalsChangeBuffer();
        InitializeDevicePropertyChangeBuffer();
    }

    /// <summary>
    /// Creations bypass the buffer and are sent at once, as a one-element terminal list.
    /// </summary>
    public async Task MobileTerminalsCreated(BaseStationDto baseStation, MobileTerminalDto mobileTerminalDto)
    {
        var message = new MobileTerminalsCreatedMessage
        {
            BaseStationId = baseStation.Id,
            MobileTerminals = [mobileTerminalDto.ToDpcDto()]
        };
        await _sscv2Notifier.MobileTerminalsCreated(message);
    }

    /// <summary>
    /// Only enqueues the change; the returned task completes before anything is sent, and send
    /// errors are logged inside the pipeline rather than surfacing to the caller.
    /// </summary>
    public async Task MobileTerminalsChanged(BaseStationDto baseStation, MobileTerminalDto mobileTerminalDto)
    {
        _mobileTerminalsChangedSubject.OnNext(new Tuple<int, MobileTerminalDto>(baseStation.Id, mobileTerminalDto));
        await Task.CompletedTask;
    }

    /// <summary>
    /// Deletions are sent immediately with a single-id list.
    /// </summary>
    public async Task MobileTerminalsDeleted(BaseStationDto baseStation, int mtId)
    {
        var message = new MobileTerminalsDeleteMessage
        {
            BaseStationId = baseStation.Id,
            MobileTerminalIds = [mtId]
        };
        await _sscv2Notifier.MobileTerminalsDeleted(message);
    }

    /// <summary>
    /// The SSCv2 message is sent first, then a property update is queued. The delegate reads
    /// baseStation.AudioLinks when the window is flushed, not at call time. It therefore carries
    /// the object's state as it stands then.
    /// </summary>
    public async Task AudioLinkCreated(BaseStationDto baseStation, AudioLinkDto audioLink)
    {
        var message = new AudioLinkCreated(baseStation.Id, audioLink.Index, audioLink.Mode, audioLink.RfChannel);

        await _sscv2Notifier.AudioLinkCreated(message);
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioLinks = baseStation.AudioLinks; });
    }

    public async Task AudioLinkChanged(BaseStationDto baseStation, AudioLinkDto audioLink)
    {
        var message = new AudioLinkChanged(baseStation.Id, audioLink.Index, audioLink.Mode, audioLink.RfChannel);

        await _sscv2Notifier.AudioLinkChanged(message);
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioLinks = baseStation.AudioLinks; });
    }

    /// <summary>
    /// The deleted link's id goes only into the SSCv2 message; the queued update re-sends the
    /// station's whole current AudioLinks collection.
    /// </summary>
    public async Task AudioLinkDeleted(BaseStationDto baseStation, int audioLinkId)
    {
        var message = new AudioLinkDeleted(baseStation.Id, audioLinkId);

        await _sscv2Notifier.AudioLinkDeleted(message);
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioLinks = baseStation.AudioLinks; });
    }

    /// <summary>
    /// The queued DPC update is only delivered after the buffer window, so queueing it before
    /// sending the message does not delay the message.
    /// </summary>
    public async Task DeviceIdentifying(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.Identifying = baseStation.Identifying; });
        var message = new DeviceIdentifyingMessage { BaseStationId = baseStation.Id, Identifying = baseStation.Identifying };
        _logger.LogDebug("DevicePairingChanged message: {BaseStationId};{Message}", message.BaseStationId, message.Identifying);
        await _sscv2Notifier.DeviceIdentifyingChanged(message);
    }

    public async Task DevicePairing(BaseStationDto baseStation)
    {
        // Both pairing fields go into one delegate, so they always land in the same diff DTO.
        await NotifyDevicePropertyChanged(baseStation, x =>
        {
            x.PairingEnabled = baseStation.PairingEnabled;
            x.PairingProgress = baseStation.PairingProgress;
        });
        var message = new DevicePairingMessage { BaseStationId = baseStation.Id, PairingEnabled = baseStation.PairingEnabled };
        _logger.LogDebug("DevicePairingChanged message: {BaseStationId};{Message}", message.BaseStationId, message.PairingEnabled);
        await _sscv2Notifier.DevicePairingChanged(message);
    }

    /// <summary>
    /// The SSCv2 message carries only the new device, while the queued update replaces the full
    /// PairableDevices collection.
    /// </summary>
    public async Task PairableMtCreated(BaseStationDto baseStation, PairableDeviceDto pairableMt)
    {
        var message = new PairableMTCreatedMessage
        {
            BaseStationId = baseStation.Id,
            PairableDevices = [pairableMt]
        };
        await _sscv2Notifier.PairableMobileTerminalCreated(message);

        await NotifyDevicePropertyChanged(baseStation, x => { x.PairableDevices = baseStation.PairableDevices; });
    }

    public async Task PairableMtChanged(BaseStationDto baseStation, PairableDeviceDto pairableMt)
    {
        var message = new PairableMTChangedMessage
        {
            BaseStationId = baseStation.Id,
            PairableDevices = [pairableMt]
        };
        await _sscv2Notifier.PairableMobileTerminalChanged(message);
        await NotifyDevicePropertyChanged(baseStation, x => { x.PairableDevices = baseStation.PairableDevices; });
    }

    public async Task PairableMtRemoved(BaseStationDto baseStation, int resourceId)
    {
        var message = new PairableMTDeletedMessage
        {
            BaseStationId = baseStation.Id,
            PairableDevicesIds = [resourceId]
        };
        await _sscv2Notifier.PairableMobileTerminalDeleted(message);
        await NotifyDevicePropertyChanged(baseStation, x => { x.PairableDevices = baseStation.PairableDevices; });
    }


    /// <summary>
    /// An antenna port change can affect channels, so both the full port list and the full RF
    /// channel list are mapped with ConvertAll and placed in the diff.
    /// </summary>
    public async Task AntennaPortChanged(BaseStationDto baseStation, AntennaPort antennaPort)
    {
        await NotifyDevicePropertyChanged(baseStation, x =>
        {
            x.AntennaPorts = baseStation.AntennaPorts.ConvertAll(ap => ap.MapToDto());
            x.RfChannels = baseStation.RfChannels.ConvertAll(rf => rf.MapToDto());
        });

        await _sscv2Notifier.AntennaPortChanged(new AntennaPortMessage(baseStation.Id, antennaPort.MapToDto()));
    }

    /// <summary>
    /// The audio and interface handlers below only queue a property update and send no SSCv2
    /// message.
    /// </summary>
    public async Task AudioInputChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioInputs = baseStation.AudioInputs; });
    }

    public async Task AudioInterfaceMadi1Changed(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.Madi1 = baseStation.Madi1; });
    }

    public async Task AudioInterfaceMadi2Changed(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.Madi2 = baseStation.Madi2; });
    }

    public async Task AudioInterfaceNetworkChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioInterfaceNetwork = baseStation.AudioInterfaceNetwork; });
    }

    public async Task AudioInterfaceWordClockChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.WordClock = baseStation.WordClock; });
    }

    public async Task AudioOutputChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.AudioOutputs = baseStation.AudioOutputs.ConvertAll(b => b.ToDpcDto()); });
    }

    public async Task DeviceSiteChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.DeviceName = baseStation.DeviceName; });
    }

    /// <summary>
    /// Live scan data bypasses both buffers and goes straight to the device API notifier.
    /// </summary>
    public async Task FrequencyScanChanged(FrequencyScanLiveDataResult frequencyScan)
    {
        await _deviceApiNotifier.FrequencyScanLiveDataEvent(frequencyScan);
    }

    public async Task MtFirmwareUpdate(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.MtFirmwareUpdateState = baseStation.MtFirmwareUpdateState; });
    }

    /// <summary>
    /// Receives only an id, so no DPC update is queued. The nullable state is cast to int?, and a
    /// null state stays null.
    /// </summary>
    public async Task FirmwareUpdate(int baseStationId, FirmwareInfo firmwareUpdateInfo)
    {
        var message = new FirmwareUpdateStateChangedMessage
        {
            BaseStationId = baseStationId,
            State = (int?)firmwareUpdateInfo.State,
            LastStatus = firmwareUpdateInfo.LastStatus,
            LastStatusDetailed = firmwareUpdateInfo.LastStatusDetailed,
            Progress = firmwareUpdateInfo.Progress,
            FirmwareVersion = firmwareUpdateInfo.DeviceVersion
        };
        _logger.LogSscv2HubDebug(Payload, message);
        await _sscv2Notifier.FirmwareUpdateStateChanged(message);
    }

    public async Task NetworkAdapterChanged(BaseStationDto baseStation)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.IpAddress = baseStation.IpAddress; });
    }

    public async Task RfChannelChanged(BaseStationDto baseStation, RfChannel diffRfChannel)
    {
        // The full channel list is queued for the DPC diff, and only the changed channel is sent
        // to SSCv2. A null IsEnabled becomes false. A missing bandwidth or startup state becomes a
        // null string.
        await NotifyDevicePropertyChanged(baseStation, x => { x.RfChannels = baseStation.RfChannels.ConvertAll(rf => rf.MapToDto()); });
        var rfChannel = new RfChannelDto
        {
            RfChannelId = diffRfChannel.Id.RfChannelId,
            IsEnabled = diffRfChannel.IsEnabled ?? false,
            Frequency = diffRfChannel.FrequencyInMHz,
            BandwidthMode = diffRfChannel.BandwidthModeV2?.Value.ToString(),
            RfMute = diffRfChannel.RfMute,
            RfStateOnStartup = diffRfChannel.RfStateOnStartUp?.ToString(),
        };

        await _sscv2Notifier.RfChannelChanged(new RfChannelMessage(baseStation.Id, rfChannel));
    }

    /// <summary>
    /// The monitoring handlers from here on send straight to SSCv2 with id-based messages and touch
    /// neither buffer.
    /// </summary>
    public async Task PsuStateChanged(int baseStationId, PowerSupply powerSupply)
    {
        await _sscv2Notifier.PsuStateChanged(new PsuStateMessage(baseStationId, powerSupply.MapToDto()));
    }

    public async Task FanStateChanged(int baseStationId, int fanId, Fan fan)
    {
        await _sscv2Notifier.FanStateChanged(new FanStateMessage(baseStationId, fanId, fan.MapToDto()));
    }

    public async Task TemperatureStateChanged(int baseStationId, Temperature temperature)
    {
        await _sscv2Notifier.TemperatureStateChanged(new TemperatureStateMessage(baseStationId, temperature.MapToDto()));
    }

    public async Task PendingActionChanged(int baseStationId, PendingActionDto pendingAction)
    {
        await _sscv2Notifier.PendingActionChanged(new PendingActionMessage { BaseStationId = baseStationId, PendingAction = pendingAction });
    }

    public async Task LicenseChanged(int baseStationId, LicenseEntitlementDto license)
    {
        await _sscv2Notifier.LicenseChanged(new LicenseMessage(baseStationId, license));
    }

    /// <summary>
    /// Two-stage batching. For example, take a 100 ms window where terminal 5 changes twice and
    /// terminal 7 once on station 1. The inner per-station buffer yields one dictionary with 5
    /// mapped to its latest DTO and 7. The outer buffer then gathers the results of all stations
    /// over another window and makes one notifier call with one message per station. Worst-case
    /// latency is therefore about two windows.
    /// </summary>
    private void InitializeMobileTerminalsChangeBuffer()
    {
        _mobileTerminalsChangedSubject.GroupBy(x => x.Item1)
            .SelectMany(x =>
                x.Buffer(
                        TimeSpan.FromMilliseconds(_pipelineSettings.Value.MobileTerminalChangeBufferInMs),
                        _schedulerFactory.Default)
                    .Where(y => y.Count > 0)
                    .Select(g =>
                    {
                        try
                        {
                            // Keyed by MobileTerminalId with indexer assignment, so duplicate
                            // changes in a window collapse and the last one wins.
                            return g.Aggregate(
                                new Tuple<int, Dictionary<int, MobileTerminalDto>>(x.Key, new Dictionary<int, MobileTerminalDto>()),
                                (acc, newVal) =>
                                {
                                    acc.Item2[newVal.Item2.MobileTerminalId] = newVal.Item2;
                                    return acc;
                                });
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Error in MobileTerminalsChanged aggregation");
                            // On failure an empty dictionary is emitted, so the station still
                            // yields a message, with an empty terminal list.
                            return new Tuple<int, Dictionary<int, MobileTerminalDto>>(x.Key, new Dictionary<int, MobileTerminalDto>());
                        }
                    }))
            .Buffer(TimeSpan.FromMilliseconds(_pipelineSettings.Value.MobileTerminalChangeBufferInMs), _schedulerFactory.Default)
            .Where(x => x.Count > 0)
            .Subscribe(async items =>
            {
                try
                {
                    await _sscv2Notifier.MobileTerminalsChanged(
                        [.. items.Select(x => new MobileTerminalsChangedMessage()
                        {
                            BaseStationId = x.Item1,
                            MobileTerminals = x.Item2.Values.Select(t => t.ToDpcDto()).ToList()
                        })]);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error in MobileTerminalsChanged aggregation");
                }
            });
    }

    /// <summary>
    /// Groups by station id and buffers each group for the configured window. Each window's
    /// delegates are passed on in arrival order, together with the last snapshot in that window.
    /// </summary>
    private void InitializeDevicePropertyChangeBuffer()
    {
        _devicePropertyChangedSubject.GroupBy(x => x.Item1.Id)
            .SelectMany(x =>
                x.Buffer(
                        TimeSpan.FromMilliseconds(_pipelineSettings.Value.DevicePropertyChangeBufferInMs),
                        _schedulerFactory.Default)
                    .Where(y => y.Count > 0))
            .Subscribe(async x =>
            {
                try
                {
                    // x[^1] takes the most recent snapshot in the window. Its mandatory properties
                    // describe the newest state even when earlier events carried older objects.
                    await NotifyDevicePropertyChanges(x[^1].Item1, x.Select(i => i.Item2));
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error in DevicePropertyChanged aggregation");
                }
            });
    }

    /// <summary>
    /// Builds a new diff DTO per flush and runs the delegates in order. When two delegates set the
    /// same property, the later one overwrites the earlier.
    /// </summary>
    private async Task NotifyDevicePropertyChanges(BaseStationDto baseStation, IEnumerable<Action<DpcBaseStationDto>> propertyUpdates)
    {
        var diffModel = await CreateBaseDpc(baseStation);
        foreach (var propertyUpdate in propertyUpdates)
        {
            propertyUpdate(diffModel);
        }

        await NotifyDevicePropertyChanged(diffModel);
    }

    /// <summary>
    /// Sends a finished diff; this overload is called only after the batch has been applied.
    /// </summary>
    private async Task NotifyDevicePropertyChanged(DpcBaseStationDto diffModel)
    {
        _logger.LogDPCDebug(Payload, diffModel);
        await _deviceApiNotifier.DevicePropertyChangedEvent(diffModel);
    }

    /// <summary>
    /// Enqueue overload used by the public handlers. It returns a completed task because delivery
    /// happens later in the pipeline.
    /// </summary>
    private Task NotifyDevicePropertyChanged(BaseStationDto baseStation, Action<DpcBaseStationDto> updateProperty)
    {
        _devicePropertyChangedSubject.OnNext(Tuple.Create<BaseStationDto, Action<DpcBaseStationDto>>(baseStation, updateProperty));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Queries the production context once per flushed batch. The resulting state, together with
    /// the station, is used to fill the DTO's mandatory properties.
    /// </summary>
    private async Task<DpcBaseStationDto> CreateBaseDpc(BaseStationDto baseStation)
    {
        DeviceStateInProduction state = await _productionContextService.GetDeviceState(baseStation.Id);
        return DpcBaseStationDto.DeviceWithMandatoryProperties(baseStation, state);
    }

    /// <summary>
    /// Queues baseStation.State, read at flush time.
    /// </summary>
    public async Task OverallDeviceStateChanged(BaseStationDto baseStation, OverallDeviceState state)
    {
        await NotifyDevicePropertyChanged(baseStation, x => { x.State = baseStation.State; });
    }


    /// <summary>
    /// A mismatch is logged at error level and then forwarded to SSCv2.
    /// </summary>
    public async Task AntennaPortMismatched(BaseStationDto baseStation, AntennaPort updateAntennaPort)
    {
        _logger.LogError("AntennaPortMismatched: {BaseStationId}, {AntennaPortId}", baseStation.Id, updateAntennaPort.Id);
        await _sscv2Notifier.AntennaPortMismatched(new AntennaPortMessage(baseStation.Id, updateAntennaPort.MapToDto()));
    }

    /// <summary>
    /// Not async: the notifier's task is returned directly, so its outcome reaches the caller
    /// through that task.
    /// </summary>
    public Task AntennaPortInterferenceChanged(BaseStationDto baseStation, AntennaPortIdentifier id, Severity severity)
    {
        _logger.LogDebug("AntennaPortInterferenceChanged: {BaseStationId}, {AntennaPortId}, {Severity}", baseStation.Id, id.ValueString, severity);
        return _sscv2Notifier.AntennaPortInterferenceChanged(new AntennaPortInterferenceMessage(baseStation.Id, id, severity));
    }
}
