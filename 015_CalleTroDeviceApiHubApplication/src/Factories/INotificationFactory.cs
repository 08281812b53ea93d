
/*
 * Declares the builders that turn a base station name, plus details such as a capacity, fan id,
 * power supply number, antenna id or mobile terminal uid and name, into typed user notifications.
 * Each method fixes the severity through its return type: Warning, Error, Info or Success.
 */
using CalleTro.Contracts.Notifications.Generic;

namespace CalleTro.DeviceApiHub.Application.Factories;

/// <summary>
/// Use live localization when creting message templates!
/// </summary>
public interface INotificationFactory
{
    /// <summary>
    /// The device limit has both a warning form and an error form, and both take the capacity and
    /// base station name.
    /// </summary>
    WarningNotification CreateDeviceLimitWarning(int capacity, string baseStationName);
    ErrorNotification CreateDeviceLimitError(int capacity, string baseStationName);
    ErrorNotification DeviceInSyncModeError(string baseStationName);
    ErrorNotification DeviceIsDisconnected(string baseStationName);
    InfoNotification ReConnectingToDevice(string baseStationName);
    SuccessNotification ConnectionEstablished(string baseStationName);
    ErrorNotification DeviceSubscriptionError(string baseStationName);
    ErrorNotification DevicePropertyValidationError(string baseStationName);
    WarningNotification CreatePowerSupplyUnitWarning(string baseStationName, int psuNumber);
    ErrorNotification CreatePowerSupplyUnitError(string baseStationName);
    ErrorNotification CreateFanError(string baseStationName, int fanId);
    WarningNotification CreateTemperatureWarning(string baseStationName);
    ErrorNotification CreateTemperatureError(string baseStationName);
    /// <summary>
    /// Antenna ids are strings here, while fan and power supply ids are ints.
    /// </summary>
    ErrorNotification CreateAntennaErrorStateError(string baseStationName, string antennaId);
    WarningNotification CreateAntennaLostWarning(string baseStationName, string antennaId);
    ErrorNotification CreateAntennaLostError(string baseStationName, string antennaId);
    ErrorNotification CreateAntennaBandMismatchError(string baseStationName, string antennaId);
    SuccessNotification CreateAntennaUpdateSuccess(string baseStationName, string antennaId);
    ErrorNotification CreateAntennaUpdateError(string baseStationName, string antennaId);
    ErrorNotification CreateMobileDeviceLowBatteryError(string baseStationName, int mtUid, string mobileDeviceName);
    /// <summary>
    /// audioChannelType is a free string, not an enum, so its value comes entirely from the caller.
    /// </summary>
    ErrorNotification CreateMobileDeviceSignalLossError(string baseStationName, int mtUid, string mobileDeviceName, string audioChannelType);
    /// <summary>
    /// Takes deviceName where the other methods take baseStationName, in the same first position.
    /// </summary>
    ErrorNotification CreateAntennaTypeMismatchError(string deviceName, string antennaId);
}
