/*
 * Broadcasts SSCv2 monitoring events to every client connected to Sscv2EventHub. These cover audio
 * levels, mobile terminal and pairing changes, audio links, hardware states, matching, firmware,
 * license and connection events. The injected typed hub context lets services outside the hub push
 * these messages. Each method passes its payload unchanged to one client method on Clients.All and
 * returns that task without awaiting it, so the caller decides whether to wait for the send.
 */
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.DeviceApiHub.Hubs;

/// <summary>
/// Notifier class for handling device connection monitoring events.
/// </summary>
public class Sscv2Notifier : ISscv2Notifier
{
    /// <summary>
    /// This is a typed context for Sscv2EventHub, so calls are checked against ISscv2EventHub at
    /// compile time, and the invoked method's name becomes the event name that clients listen for.
    /// </summary>
    private readonly IHubContext<Sscv2EventHub, ISscv2EventHub> _hubContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="Sscv2Notifier"/> class.
    /// </summary>
    /// <param name="hubContext">The SignalR hub context.</param>
    public Sscv2Notifier(IHubContext<Sscv2EventHub, ISscv2EventHub> hubContext)
    {
        _hubContext = hubContext;
    }

    #region Monitoring

    /// <summary>
    /// The whole array goes out as a single message, so clients receive one batch of audio levels
    /// per call rather than one event per element.
    /// </summary>
    public Task AudioLevelChanged(AudioLevelsMessage[] message)
    {
        return _hubContext.Clients.All.AudioLevelChanged(message);
    }

    public Task MobileTerminalsCreated(MobileTerminalsCreatedMessage message)
    {
        return _hubContext.Clients.All.MobileTerminalsCreated(message);
    }

    /// <summary>
    /// As with audio levels, all changed terminals in the array are sent together as one message.
    /// </summary>
    public Task MobileTerminalsChanged(MobileTerminalsChangedMessage[] message)
    {
        return _hubContext.Clients.All.MobileTerminalsChanged(message);
    }

    public Task MobileTerminalsDeleted(MobileTerminalsDeleteMessage message)
    {
        return _hubContext.Clients.All.MobileTerminalsDeleted(message);
    }

    /// <summary>
    /// The client method name uses the plural form PairableMobileTerminalsCreated while this method
    /// is singular, and the changed and deleted variants below follow the same mapping.
    /// </summary>
    public Task PairableMobileTerminalCreated(PairableMTCreatedMessage message)
    {
        return _hubContext.Clients.All.PairableMobileTerminalsCreated(message);
    }

    public Task PairableMobileTerminalChanged(PairableMTChangedMessage message)
    {
        return _hubContext.Clients.All.PairableMobileTerminalsChanged(message);
    }

    public Task PairableMobileTerminalDeleted(PairableMTDeletedMessage message)
    {
        return _hubContext.Clients.All.PairableMobileTerminalsDeleted(message);
    }

    /// <summary>
    /// The deleted, changed and created audio link events share the IAudioLinkMessage payload type,
    /// so clients tell them apart only by which event name arrives.
    /// </summary>
    public Task AudioLinkDeleted(IAudioLinkMessage message)
    {
        return _hubContext.Clients.All.AudioLinkDeleted(message);
    }

    public Task AudioLinkChanged(IAudioLinkMessage message)
    {
        return _hubContext.Clients.All.AudioLinkChanged(message);
    }

    public Task AudioLinkCreated(IAudioLinkMessage message)
    {
        return _hubContext.Clients.All.AudioLinkCreated(message);
    }

    public Task AudioOutputsChanged(AudioChannelOutputMessage message)
    {
        return _hubContext.Clients.All.AudioOutputsChanged(message);
    }

    public Task DevicePairingChanged(DevicePairingMessage message)
    {
        return _hubContext.Clients.All.DevicePairingChanged(message);
    }

    public Task DeviceIdentifyingChanged(DeviceIdentifyingMessage message)
    {
        return _hubContext.Clients.All.DeviceIdentifyingChanged(message);
    }

    public Task AntennaPortChanged(AntennaPortMessage message)
    {
        return _hubContext.Clients.All.AntennaPortChanged(message);
    }

    public Task RfChannelChanged(RfChannelMessage message)
    {
        return _hubContext.Clients.All.RfChannelChanged(message);
    }

    public Task PsuStateChanged(PsuStateMessage message)
    {
        return _hubContext.Clients.All.PsuStateChanged(message);
    }

    public Task FanStateChanged(FanStateMessage message)
    {
        return _hubContext.Clients.All.FanStateChanged(message);
    }

    public Task TemperatureStateChanged(TemperatureStateMessage message)
    {
        return _hubContext.Clients.All.TemperatureStateChanged(message);
    }

    /// <summary>
    /// The Event suffix is dropped on the way out, so clients listen for MatchingStateChanged.
    /// </summary>
    public Task MatchingStateChangedEvent(MatchingStateChanged matchingStateChangedData)
    {
        return _hubContext.Clients.All.MatchingStateChanged(matchingStateChangedData);
    }

    public Task MatchingConfigMismatch(ConfigMismatchDetectedData configMismatchDetectedData)
    {
        return _hubContext.Clients.All.MatchingConfigMismatch(configMismatchDetectedData);
    }

    public Task FirmwareUpdateStateChanged(FirmwareUpdateStateChangedMessage message)
    {
        return _hubContext.Clients.All.FirmwareUpdateStateChanged(message);
    }

    public Task PendingActionChanged(PendingActionMessage message)
    {
        return _hubContext.Clients.All.PendingActionChanged(message);
    }
    
    public Task LicenseChanged(LicenseMessage message)
    {
        return _hubContext.Clients.All.LicenseChanged(message);
    }
    
    /// <summary>
    /// The payload type here is DeviceAvailableToReconnect, without the Message suffix that most
    /// payloads in this class carry.
    /// </summary>
    public Task DeviceAvailableForReconnection(DeviceAvailableToReconnect message)
    {
        return _hubContext.Clients.All.DeviceAvailableForReconnection(message);
    }

    public Task DeviceConnectionLost(DeviceConnectionLostMessage message)
    {
        return _hubContext.Clients.All.DeviceConnectionLost(message);
    }

    public Task CertificateNotValid(CertificateNotValidMessage message)
    {
        return _hubContext.Clients.All.CertificateNotValid(message);
    }

    /// <summary>
    /// This reuses the AntennaPortMessage payload of AntennaPortChanged, so a mismatch is signalled
    /// only by the separate AntennaPortMismatched client event.
    /// </summary>
    public Task AntennaPortMismatched(AntennaPortMessage antennaPortMessage)
    {
        return _hubContext.Clients.All.AntennaPortMismatched(antennaPortMessage);
    }

    public Task AntennaPortInterferenceChanged(AntennaPortInterferenceMessage antennaPortInterferenceMessage)
    {
        return _hubContext.Clients.All.AntennaPortInterferenceChanged(antennaPortInterferenceMessage);
    }
    #endregion
}
