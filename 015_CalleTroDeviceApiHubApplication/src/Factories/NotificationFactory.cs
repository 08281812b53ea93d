/*
 * Builds the notification objects the device API hub hands out when base-station hardware changes
 * state: license capacity, connection, power supply, fans, temperature, antennas and mobile
 * devices. Every public method follows one pattern. It fills a new ExpandoObject with named values
 * for the message, wraps it in a NotificationParameters with a severity string, a notification
 * key, a timestamp and the single tag, then returns the typed notification (error, warning, info
 * or success) around those parameters. The class keeps no instance state, so calls are independent
 * and may come in any order.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.Contracts.Notifications.Generic;
using CalleTro.Contracts.Notifications.Models;
using System.Dynamic;

namespace CalleTro.DeviceApiHub.Application.Factories;

/// <summary>
/// Keeps no fields, so one instance can be shared freely. The only values shared between methods
/// are the constants below, which fix the severity strings and the tag on every notification built
/// here.
/// </summary>
public class NotificationFactory : INotificationFactory
{
    #region Constants

    /// <summary>
    /// Written into NotificationParameters.Severity, so changing it changes what consumers see for
    /// every method that uses it, not only for those returning ErrorNotification.
    /// </summary>
    private const string ErrorSeverity = "error";
    private const string WarningSeverity = "warning";
    /// <summary>
    /// Every method here tags its notification with this single value, so all output can be
    /// filtered as one group.
    /// </summary>
    private const string DefaultTag = "Hardware";

    #endregion

    #region Device License Limit

    /// <summary>
    /// The payload carries the capacity as "limit" next to the base-station name, so the message
    /// can state the limit that was reached.
    /// </summary>
    public WarningNotification CreateDeviceLimitWarning(
        int capacity,
        string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("limit", capacity);
        // "plural" is true only when capacity equals exactly 256. For example 256 gives true,
        // while 255 and 512 both give false, because the test is plain equality and not a range.
        additionalParameters.TryAdd("plural", capacity == 256);
        additionalParameters.TryAdd("baseStationName", baseStationName);

        // TimeStamp is read from SystemTime.Now when the object is built, not when it is
        // delivered. Two calls made in a row therefore carry separate timestamps.
        NotificationParameters notification = new()
        {
            Severity = WarningSeverity,
            NotificationKey = "DeviceLimitWarning",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        // Target-typed new builds the declared return type, here WarningNotification, so only
        // Parameters is set on it.
        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Carries the same three payload values as CreateDeviceLimitWarning, including the same 256
    /// equality test for "plural". Only the severity, the key and the returned type differ.
    /// </summary>
    public ErrorNotification CreateDeviceLimitError(int capacity, string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("limit", capacity);
        additionalParameters.TryAdd("plural", capacity == 256);
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "DeviceLimitError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region Device

    /// <summary>
    /// Uses the shared "GenericNotification" key, so the text to show is chosen by the string in
    /// "param1" and not by the notification key.
    /// </summary>
    public ErrorNotification DeviceInSyncModeError(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        // "param1" holds a fixed text key, so a consumer resolving GenericNotification reads this
        // entry to pick the message.
        additionalParameters.TryAdd("param1", "device_already_is_in_sync_mode");
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "GenericNotification",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// The payload holds only the base-station name. The key alone tells consumers that the device
    /// link was lost.
    /// </summary>
    public ErrorNotification DeviceIsDisconnected(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "api_device_connection_lost",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Returns an InfoNotification, but its Severity field is set from ErrorSeverity. Consumers
    /// that read the severity string see "error" whatever the wrapper type is.
    /// </summary>
    public InfoNotification ReConnectingToDevice(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "api_device_connecting",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Returns a SuccessNotification whose Severity string is also taken from ErrorSeverity. The
    /// key is what marks the connection as established.
    /// </summary>
    public SuccessNotification ConnectionEstablished(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "api_device_connection_established",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Only the base-station name goes into the payload, so the message cannot say which
    /// subscription failed.
    /// </summary>
    public ErrorNotification DeviceSubscriptionError(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "device_subscription_error",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Same shape as the other single-name device errors. Only the notification key tells it apart.
    /// </summary>
    public ErrorNotification DevicePropertyValidationError(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "api_device_connection_validation_error",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region Power Supply Unit

    /// <summary>
    /// The PSU number goes into the payload, so the warning can name which unit lost its
    /// connection. The error variant below carries no unit number.
    /// </summary>
    public WarningNotification CreatePowerSupplyUnitWarning(string baseStationName, int psuNumber)
    {
        ExpandoObject additionalParameters = new();
        // The int is stored boxed in the ExpandoObject. Each key is added once per call, so every
        // TryAdd here succeeds.
        additionalParameters.TryAdd("psuNumber", psuNumber);
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = WarningSeverity,
            NotificationKey = "PSULostConnection",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Unlike the warning, this payload has no psuNumber, so the message can name only the base
    /// station.
    /// </summary>
    public ErrorNotification CreatePowerSupplyUnitError(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "PSUDisconnected",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region Fan

    /// <summary>
    /// fanId is stored as given, with no range check, so zero or negative ids pass through
    /// unchanged.
    /// </summary>
    public ErrorNotification CreateFanError(
        string baseStationName,
        int fanId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("fanId", fanId);
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "FanFailureError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region Temperature

    /// <summary>
    /// Shares the key "DeviceOverheatingWarningOrError" with CreateTemperatureError. Only the
    /// severity string and the returned type tell the two apart.
    /// </summary>
    public WarningNotification CreateTemperatureWarning(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = WarningSeverity,
            NotificationKey = "DeviceOverheatingWarningOrError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Same key and payload as the temperature warning. The severity here is "error".
    /// </summary>
    public ErrorNotification CreateTemperatureError(string baseStationName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "DeviceOverheatingWarningOrError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region Antenna

    /// <summary>
    /// antennaId must not be null, because ToUpper is called on it and would throw a
    /// NullReferenceException before any notification is built.
    /// </summary>
    public ErrorNotification CreateAntennaErrorStateError(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        // ToUpper uses the current culture, so an id such as "a1" is stored as "A1". Every antenna
        // method here stores the id in upper case the same way.
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaErrorState",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Uses the same key, "AntennaLostWarningOrError", as CreateAntennaLostError, with the same two
    /// payload values. Only the severity string and the returned type differ.
    /// </summary>
    public WarningNotification CreateAntennaLostWarning(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = WarningSeverity,
            NotificationKey = "AntennaLostWarningOrError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// The error counterpart of CreateAntennaLostWarning: same key and payload, with severity
    /// "error".
    /// </summary>
    public ErrorNotification CreateAntennaLostError(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaLostWarningOrError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Takes the base station and the upper-cased antenna id. The key alone names the band
    /// mismatch, and no band values are passed.
    /// </summary>
    public ErrorNotification CreateAntennaBandMismatchError(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaBandMismatchError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Returns a SuccessNotification, yet its Severity field is set from ErrorSeverity, as in
    /// ConnectionEstablished.
    /// </summary>
    public SuccessNotification CreateAntennaUpdateSuccess(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaUpdateSuccess",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Mirrors CreateAntennaUpdateSuccess with the same payload. Only the key and the returned type
    /// differ.
    /// </summary>
    public ErrorNotification CreateAntennaUpdateError(string baseStationName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaUpdateError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    #endregion

    #region GPS

    /// <summary>
    /// Carries the mobile device's mtUid and name next to the base station, so the message can
    /// point at the exact device whose battery is low.
    /// </summary>
    public ErrorNotification CreateMobileDeviceLowBatteryError(string baseStationName, int mtUid, string mobileDeviceName)
    {
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        // mtUid is stored as a boxed int under its own key. A zero or negative value is not
        // rejected.
        additionalParameters.TryAdd("mtUid", mtUid);
        additionalParameters.TryAdd("mobileDeviceName", mobileDeviceName);

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "MobileDeviceLowBatteryError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    /// <summary>
    /// Keys the payload by "deviceName" instead of "baseStationName", unlike the other methods
    /// here. A template for this key must therefore read "deviceName".
    /// </summary>
    public ErrorNotification CreateAntennaTypeMismatchError(string deviceName, string antennaId)
    {
        ExpandoObject additionalParameters = new();
        // The name is stored unchanged, while the antenna id on the next line is upper-cased, so
        // only the id is normalized.
        additionalParameters.TryAdd("deviceName", deviceName);
        additionalParameters.TryAdd("antennaId", antennaId.ToUpper());

        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "AntennaTypeMismatchError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        return new()
        {
            Parameters = notification,
        };
    }

    // signal loss
    public ErrorNotification CreateMobileDeviceSignalLossError(
        string baseStationName,
        int mtUid,
        string mobileDeviceName,
        string audioChannelType)
    {
        // This payload has four entries, the most of any method here: base station, mtUid, device
        // name and audio channel type.
        ExpandoObject additionalParameters = new();
        additionalParameters.TryAdd("baseStationName", baseStationName);
        additionalParameters.TryAdd("mtUid", mtUid);
        additionalParameters.TryAdd("mobileDeviceName", mobileDeviceName);
        // audioChannelType is stored as given, with no check against known values, so any string,
        // including null, goes into the payload.
        additionalParameters.TryAdd("audioChannelType", audioChannelType);

        // Severity is "error" and the key names the signal loss. The payload says which device and
        // audio channel lost signal.
        NotificationParameters notification = new()
        {
            Severity = ErrorSeverity,
            NotificationKey = "MobileDeviceSignalLossError",
            AdditionalParameters = additionalParameters,
            TimeStamp = SystemTime.Now,
            Tags = [DefaultTag]
        };

        // As in the other methods, the returned ErrorNotification wraps the parameters built just
        // above and sets nothing else.
        return new()
        {
            Parameters = notification,
        };
    }
    #endregion
}
