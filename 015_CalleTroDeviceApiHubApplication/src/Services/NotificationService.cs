/*
 * Turns device events into notification messages and publishes them on a MassTransit bus. Each
 * method asks the injected factory to build a message from the given names and numbers. It then
 * publishes that message with the caller's cancellation token and returns the publish task without
 * awaiting it, so publish failures surface wherever the caller awaits. The class holds no state
 * beyond its two dependencies.
 */
using CalleTro.Contracts.Notifications.Generic;
using CalleTro.DeviceApiHub.Application.Factories;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MassTransit;

namespace CalleTro.DeviceApiHub.Application.Services;

public class NotificationService : INotificationService
{
    /// <summary>
    /// Publish delivers to every consumer subscribed to the message type, not to one named
    /// endpoint.
    /// </summary>
    private readonly IBus _busPublisher;
    /// <summary>
    /// Builds every message type. This class passes its arguments to the factory unchanged and adds
    /// nothing to the messages.
    /// </summary>
    private readonly INotificationFactory _notificationFactory;

    public NotificationService(IBus busPublisher, INotificationFactory notificationFactory)
    {
        _busPublisher = busPublisher;
        _notificationFactory = notificationFactory;
    }

    /// <summary>
    /// Message creation is synchronous, and the token only affects the publish. The warning and
    /// error variants differ only in which factory method they call.
    /// </summary>
    public Task SendDeviceLimitWarning(int capacity, string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateDeviceLimitWarning(capacity, baseStationName), cancellationToken);
    }

    public Task SendDeviceLimitError(int capacity, string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateDeviceLimitError(capacity, baseStationName), cancellationToken);
    }

    public Task SendPowerSupplyUnitWarning(string baseStationName, int psuNumber, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreatePowerSupplyUnitWarning(baseStationName, psuNumber), cancellationToken);
    }

    /// <summary>
    /// Unlike the warning, the error takes no power supply unit number.
    /// </summary>
    public Task SendPowerSupplyUnitError(string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreatePowerSupplyUnitError(baseStationName), cancellationToken);
    }

    /// <summary>
    /// The fan id is passed to the factory together with the base station name.
    /// </summary>
    public Task SendFanError(string baseStationName, int fanId, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateFanError(baseStationName, fanId), cancellationToken);
    }

    public Task SendTemperatureWarning(string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateTemperatureWarning(baseStationName), cancellationToken);
    }

    public Task SendTemperatureError(string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateTemperatureError(baseStationName), cancellationToken);
    }

    /// <summary>
    /// Calls the factory's CreateAntennaErrorStateError. All antenna methods identify the antenna
    /// by a string id together with the base station name.
    /// </summary>
    public Task SendAntennaErrorState(
        string baseStationName,
        string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaErrorStateError(baseStationName, antennaId),
            cancellationToken);
    }

    /// <summary>
    /// Lost antennas have separate warning and error messages, built by two different factory
    /// methods.
    /// </summary>
    public Task SendAntennaLostWarning(string baseStationName, string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaLostWarning(baseStationName, antennaId),
            cancellationToken);
    }

    public Task SendAntennaLostError(string baseStationName, string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaLostError(baseStationName, antennaId),
            cancellationToken);
    }

    /// <summary>
    /// The band mismatch and the type mismatch further down are built by different factory methods
    /// and are separate messages.
    /// </summary>
    public Task SendAntennaBandMismatchError(string baseStationName, string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaBandMismatchError(baseStationName, antennaId),
            cancellationToken);
    }

    /// <summary>
    /// A successful antenna update and a failed one use separate factory methods, so they produce
    /// separate messages.
    /// </summary>
    public Task SendAntennaUpdateSuccess(string baseStationName, string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaUpdateSuccess(baseStationName, antennaId),
            cancellationToken);
    }

    public Task SendAntennaUpdateError(string baseStationName, string antennaId,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaUpdateError(baseStationName, antennaId),
            cancellationToken);
    }

    /// <summary>
    /// The connection methods below call factory methods that lack the Create prefix.
    /// DeviceConnectionHandler calls this one with the connection's IP address.
    /// </summary>
    public Task SendDeviceConnectionEstablished(string baseStationName,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.ConnectionEstablished(baseStationName), cancellationToken);
    }

    public Task SendReConnectingToDevice(
        string baseStationName,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.ReConnectingToDevice(baseStationName), cancellationToken);
    }

    /// <summary>
    /// DeviceConnectionHandler calls this only when its connection-lost check reports that no
    /// disconnect notification has been sent yet.
    /// </summary>
    public Task SendDeviceIsDisconnected(string baseStationName,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.DeviceIsDisconnected(baseStationName), cancellationToken);
    }

    public Task SendDevicePropertyValidationError(string baseStationName, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.DevicePropertyValidationError(baseStationName), cancellationToken);
    }

    public Task SendDeviceSubscriptionError(string baseStationName,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.DeviceSubscriptionError(baseStationName), cancellationToken);
    }

    /// <summary>
    /// The first argument is named deviceName here but fills the same position that baseStationName
    /// does in the other antenna methods.
    /// </summary>
    public Task SendAntennaTypeMismatchError(string deviceName, string antennaId, CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(_notificationFactory.CreateAntennaTypeMismatchError(deviceName, antennaId), cancellationToken);
    }

    /// <summary>
    /// mtUid and the mobile device name identify the mobile device, alongside the name of its base
    /// station.
    /// </summary>
    public Task SendMobileDeviceLowBatteryError(string baseStationName,
        int mtUid,
        string mobileDeviceName,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(
            _notificationFactory.CreateMobileDeviceLowBatteryError(baseStationName, mtUid, mobileDeviceName),
            cancellationToken);
    }

    /// <summary>
    /// Same as the low battery error, with the audio channel type added as a fourth factory
    /// argument.
    /// </summary>
    public Task SendMobileDeviceSignalLossError(string baseStationName,
        int mtUid,
        string mobileDeviceName,
        string audioChannelType,
        CancellationToken cancellationToken = default)
    {
        return _busPublisher.Publish(
            _notificationFactory.CreateMobileDeviceSignalLossError(baseStationName, mtUid, mobileDeviceName,
                audioChannelType), cancellationToken);
    }
}
