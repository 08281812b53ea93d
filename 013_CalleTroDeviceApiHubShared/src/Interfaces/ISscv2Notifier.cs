/*
 * Declares one outgoing notification per kind of device event, each taking a message type from the
 * Contracts result event namespaces and returning a Task. The events cover mobile terminals, audio
 * links and outputs, pairing, RF and antenna ports, power, fan and temperature monitoring,
 * matching, firmware, licensing, certificates and connection loss.
 */
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface ISscv2Notifier
{
    /// <summary>
    /// Takes an array, so several audio level messages go out in one call.
    /// </summary>
    Task AudioLevelChanged(AudioLevelsMessage[] message);

    Task MobileTerminalsCreated(MobileTerminalsCreatedMessage message);

    /// <summary>
    /// Changes arrive as an array, while creation and deletion each take a single message.
    /// </summary>
    Task MobileTerminalsChanged(MobileTerminalsChangedMessage[] message);

    Task MobileTerminalsDeleted(MobileTerminalsDeleteMessage message);

    /// <summary>
    /// The three audio link events share the IAudioLinkMessage interface rather than a concrete
    /// message type.
    /// </summary>
    Task AudioLinkCreated(IAudioLinkMessage message);

    Task AudioLinkDeleted(IAudioLinkMessage message);

    Task AudioLinkChanged(IAudioLinkMessage message);

    Task DevicePairingChanged(DevicePairingMessage message);

    Task AudioOutputsChanged(AudioChannelOutputMessage message);

    Task PairableMobileTerminalCreated(PairableMTCreatedMessage message);

    Task PairableMobileTerminalChanged(PairableMTChangedMessage message);

    Task PairableMobileTerminalDeleted(PairableMTDeletedMessage message);

    Task DeviceIdentifyingChanged(DeviceIdentifyingMessage message);

    Task AntennaPortChanged(AntennaPortMessage message);

    Task RfChannelChanged(RfChannelMessage message);

    Task PsuStateChanged(PsuStateMessage message);

    Task FanStateChanged(FanStateMessage message);

    Task TemperatureStateChanged(TemperatureStateMessage message);

    Task MatchingStateChangedEvent(MatchingStateChanged matchingStateChangedData);

    Task MatchingConfigMismatch(ConfigMismatchDetectedData configMismatchDetectedData);

    Task FirmwareUpdateStateChanged(FirmwareUpdateStateChangedMessage message);

    Task PendingActionChanged(PendingActionMessage message);

    Task LicenseChanged(LicenseMessage message);

    Task DeviceAvailableForReconnection(DeviceAvailableToReconnect message);

    Task DeviceConnectionLost(DeviceConnectionLostMessage message);

    Task CertificateNotValid(CertificateNotValidMessage message);

    /// <summary>
    /// Reuses the AntennaPortMessage type that AntennaPortChanged also takes.
    /// </summary>
    Task AntennaPortMismatched(AntennaPortMessage antennaPortMessage);

    Task AntennaPortInterferenceChanged(AntennaPortInterferenceMessage antennaPortInterferenceMessage);
}
