/*
 * Dispatches server-sent events from devices to handlers chosen by each event's resource URL. A
 * fixed table maps every URL to a handler interface type. For each message the processor logs it,
 * looks the URL up, resolves that type from the service provider and awaits the handler. Unknown
 * URLs and unresolved handlers are skipped with nothing beyond the debug log. Any exception is
 * logged and swallowed, so one bad message does not stop the caller from processing later ones.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;
using Microsoft.Extensions.Logging;
using CalleTro.SSCv2Connector.Events;

namespace CalleTro.DeviceApiHub.Application.Services;

public class SseMessageProcessor : ISseMessageProcessor
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<SseMessageProcessor> _logger;

    /// <summary>
    /// Keys use the default ordinal, case-sensitive string comparer and must match the incoming URL
    /// exactly. Several keys share one handler type: scan results and scan config for ports a to d,
    /// and fans FAN_1 to FAN_3. Each of those handlers receives the full message, including its
    /// URL. A new device resource needs both an entry here and a registered handler.
    /// </summary>
    private readonly Dictionary<string, Type> _resourceUrlToHandlerType = new()
    {
        {"/api/mts/paired/all", typeof(IMobileTerminalSseEventHandler)},
        {"/api/mts/pairable", typeof(IPairableMobileTerminalSseEventHandler)},
        {"/api/audio/links", typeof(IAudioLinkSseEventHandler)},
        {"/api/audio/outputs", typeof(IAudioOutputSseEventHandler)},
        {"/api/audio/inputs", typeof(IAudioInputSseEventHandler)},
        {"/api/audio/levels", typeof(IAudioLevelSseEventHandler)},
        {"/api/mts/pairing", typeof(IDevicePairingSseEventHandler)},
        {"/api/device/identification", typeof(IDeviceIdentifyingSseEventHandler)},
        {"/api/firmware/update/state", typeof(IFirmwareUpdateSseEventHandler)},
        {"/api/mts/firmware/update/state", typeof(IMtFirmwareUpdateSseEventHandler)},
        {"/api/interfaces/network/Control", typeof(INetworkAdapterSseEventHandler)},
        {"/api/device/site", typeof(IDeviceSiteSseEventHandler)},
        {"/api/rf/channels", typeof(IRfChannelSseEventHandler)},
        {"/api/rf/restrictions", typeof(IRfRestrictionsSseEventHandler)},
        {"/api/rf/antennas", typeof(IAntennaPortSseEventHandler)},
        {"/api/audio/interface/madi1/status", typeof(IAudioInterfaceMadi1SseEventHandler)},
        {"/api/audio/interface/madi1/clock/input/status", typeof(IAudioInterfaceMadi1ClockSseEventHandler)},
        {"/api/audio/interface/madi2/status", typeof(IAudioInterfaceMadi2SseEventHandler)},
        {"/api/audio/interface/madi2/clock/input/status", typeof(IAudioInterfaceMadi2ClockSseEventHandler)},
        {"/api/audio/interface/wordclock/status", typeof(IAudioInterfaceWordClockSseEventHandler)},
        {"/api/audio/interface/wordclock/clock/input/status", typeof(IAudioInterfaceWordClockClockSseEventHandler)},
        {"/api/audio/interface/audionetwork/status", typeof(IAudioInterfaceNetworkSseEventHandler)},
        {"/api/audio/interface/audionetwork/clock/input/status", typeof(IAudioInterfaceNetworkClockSseEventHandler)},
        {"/api/rf/scan/a/0/results", typeof(IFrequencyScanSseEventHandler)},
        {"/api/rf/scan/b/0/results", typeof(IFrequencyScanSseEventHandler)},
        {"/api/rf/scan/c/0/results", typeof(IFrequencyScanSseEventHandler)},
        {"/api/rf/scan/d/0/results", typeof(IFrequencyScanSseEventHandler)},
        {"/api/health/fan/FAN_1/errorstate", typeof(IFanErrorStateSseEventHandler)},
        {"/api/health/fan/FAN_2/errorstate", typeof(IFanErrorStateSseEventHandler)},
        {"/api/health/fan/FAN_3/errorstate", typeof(IFanErrorStateSseEventHandler)},
        {"/api/health/tempstateoverall", typeof(ITemperatureStateSseEventHandler)},
        {"/api/health/psu", typeof(IPowerSupplyStateSseEventHandler)},
        {"/api/audio/pendingactions", typeof(IPendingActionSseEventHandler)},
        {"/api/device/entitlement", typeof(ILicenseEntitlementSseEventHandler)},
        {"/api/rf/scan/a/0/config", typeof(IFrequencyScanConfigSseEventHandler)},
        {"/api/rf/scan/b/0/config", typeof(IFrequencyScanConfigSseEventHandler)},
        {"/api/rf/scan/c/0/config", typeof(IFrequencyScanConfigSseEventHandler)},
        {"/api/rf/scan/d/0/config", typeof(IFrequencyScanConfigSseEventHandler)},
        { "/api/device/state", typeof(IBaseStationStateSseEventHandler) },
        { "/api/ssc/usagemark", typeof(IUsageMarkSseEventHandler) }
    };

    public SseMessageProcessor(
        IServiceProvider serviceProvider,
        ILogger<SseMessageProcessor> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public async Task ProcessMessage(MessageReceivedEventArgs sseMessage)
    {
        // Every message is logged, including ones that end up ignored. The thread id and name show
        // which thread the event arrived on.
        _logger.LogDebug("{Source} incoming sse: {Data};{ThreadId};{ThreadName}",
            nameof(SseMessageProcessor), sseMessage.Event, Environment.CurrentManagedThreadId, Thread.CurrentThread.Name);

        try
        {
            // Both conditions must hold for dispatch. A URL missing from the table, a type not
            // registered in the container, or a service that does not implement ISseEventHandler
            // all skip the message. A null ResourceUrl makes TryGetValue throw
            // ArgumentNullException, which the catch below logs.
            if (_resourceUrlToHandlerType.TryGetValue(sseMessage.Event.ResourceUrl, out var handlerType)
                    && _serviceProvider.GetService(handlerType) is ISseEventHandler handler)
            {
                await handler.Handle(sseMessage);
            }
        }
        catch (Exception exception)
        {
            // Swallowing the exception keeps the returned task from faulting, so callers never see
            // handler failures; only the log records them.
            _logger.LogError(exception, exception.Message);
        }
    }
}
