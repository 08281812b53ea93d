/*
 * Declares awaitable event callbacks, one per kind of device change: audio levels, mobile
 * terminals, audio links, pairing, hardware state, licensing, connection and certificates. Each
 * method takes a single argument and returns a Task, so callers can await each call.
 */
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;

namespace CalleTro.DeviceApiHub.Hubs;

public interface ISscv2EventHub
{
    /// <summary>
    /// Takes an array, so several audio level updates arrive in one call.
    /// </summary>
    Task AudioLevelChanged(AudioLevelsMessage[] audioLevel);

    Task MobileTerminalsCreated(MobileTerminalsCreatedMessage changedMessage);

    /// <summary>
    /// Changes come as an array, while creation and deletion each take a single message.
    /// </summary>
    Task MobileTerminalsChanged(MobileTerminalsChangedMessage[] changedMessage);

    Task MobileTerminalsDeleted(MobileTerminalsDeleteMessage message);

    /// <summary>
    /// All three audio link callbacks share the IAudioLinkMessage interface type instead of
    /// separate message classes.
    /// </summary>
    Task AudioLinkCreated(IAudioLinkMessage message);

    Task AudioLinkChanged(IAudioLinkMessage message);

    Task AudioLinkDeleted(IAudioLinkMessage message);

    Task AudioOutputsChanged(AudioChannelOutputMessage message);

    Task DevicePairingChanged(DevicePairingMessage message);

    Task PairableMobileTerminalsCreated(PairableMTCreatedMessage wsMessage);

    Task PairableMobileTerminalsChanged(PairableMTMessage wsMessage);

    Task PairableMobileTerminalsDeleted(PairableMTDeletedMessage wsMessage);

    Task DeviceIdentifyingChanged(DeviceIdentifyingMessage message);

    Task AntennaPortChanged(AntennaPortMessage message);

    Task RfChannelChanged(RfChannelMessage message);

    Task MatchingStateChanged(MatchingStateChanged matchingProgressChangedData);

    Task MatchingConfigMismatch(ConfigMismatchDetectedData configMismatchDetectedData);

    Task FirmwareUpdateStateChanged(FirmwareUpdateStateChangedMessage message);

    Task PendingActionChanged(PendingActionMessage message);

    Task PsuStateChanged(PsuStateMessage message);

    Task FanStateChanged(FanStateMessage message);

    Task TemperatureStateChanged(TemperatureStateMessage message);

    Task LicenseChanged(LicenseMessage message);

    Task DeviceAvailableForReconnection(DeviceAvailableToReconnect message);

    Task DeviceConnectionLost(DeviceConnectionLostMessage message);

    Task CertificateNotValid(CertificateNotValidMessage message);

    /// <summary>
    /// Takes the same AntennaPortMessage type as AntennaPortChanged, so both carry one shape of
    /// data.
    /// </summary>
    Task AntennaPortMismatched(AntennaPortMessage antennaPortMessage);

    Task AntennaPortInterferenceChanged(AntennaPortInterferenceMessage antennaPortInterferenceMessage);
}
