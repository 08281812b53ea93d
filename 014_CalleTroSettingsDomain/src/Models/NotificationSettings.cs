/*
 * Immutable notification preferences for one user, with a default builder and a merge step.
 * GetDefault builds the starting record, and Update returns a new copy in which each non-null
 * option replaces the current value, leaving the original untouched. Both rely on
 * HoursFromNowInUnixMilliseconds, which reads the do-not-disturb value as a whole number of hours and turns it
 * into an end time counted from the moment of the call.
 */
namespace CalleTro.Settings.Domain.Models;

/// <summary>
/// Holds settings for the user in regards to notifications.
/// </summary>
public record NotificationSettings
{
    /// <summary>
    /// Battery percentages used both by GetDefault and by the property initialisers, so a record
    /// built without explicit levels gets 10 and 5.
    /// </summary>
    public const int DefaultFirstWarningLevel = 10;
    public const int DefaultSecondWarningLevel = 5;
    /// <summary>
    /// Later parsed with int.Parse as a number of hours, so it has to stay an integer string.
    /// </summary>
    public const string DefaultDoNotDisturbSelectedValue = "1";

    /// <summary>
    /// Defines if the user wants to disable notifications for a specific time period.
    /// </summary>
    public bool DoNotDisturb { get; init; } = false;

    /// <summary>
    /// Defines untill which date the user doesn't want to receive notifications.
    /// This is usefull for scenarious where the user might be working on something important and doesn't want 
    /// to be disturbed with inbound messages during a specific duration.
    /// </summary>
    public long DoNotDisturbToDate { get; init; }

    /// <summary>
    /// Defines the time period that the Do Not Disturb should be engaged.
    /// e.g: 1 hour, 4 hours, 8 hours, etc.
    /// </summary>
    public string DoNotDisturbSelectedValue { get; init; } = DefaultDoNotDisturbSelectedValue;

    /// <summary>
    /// Defines if the user wants to have an audio feedback (notification sounds) for inbound messages.
    /// </summary>
    public bool NotificationSounds { get; init; }

    /// <summary>
    ///  Defines if the user wants to have a preview of a message inside the notficiation.
    /// </summary>
    public bool NotificationPreview { get; init; }

    /// <summary>
    /// Defines if the user wants to disable all notifications globally, and never be notified.
    /// </summary>
    public bool DisableAllNotifications { get; init; }

    /// <summary>
    /// Defines if the user wants to receive notifications when a low battery event is triggered.
    /// </summary>
    public bool Warnings { get; init; }

    /// <summary>
    ///  Defines if the user wants to receive notifications when a successful pairing is made with a voting device.
    /// </summary>
    public bool PairingSuccess { get; init; }

    /// <summary>
    /// Defines if the user wants to receive notifications when an update is available for the application.
    /// </summary>
    public bool UpdateInformation { get; init; }

    /// <summary>
    /// The first level of warning, usually at 10%
    /// </summary>
    public int FirstWarningLevel { get; init; } = DefaultFirstWarningLevel;

    /// <summary>
    /// Defines at which level the second warning should emit, usually at 5%
    /// </summary>
    public int SecondWarningLevel { get; init; } = DefaultSecondWarningLevel;

    /// <summary>
    /// Defines if the second warning level should be emitted, usually this should
    /// be a warning that is set when the device's battery level reaches 5%.
    /// The idea is that the user should be notified twice, when the battery warning level reaches 10 (usually)
    /// and when the battery level reaches 5 again usually.
    /// </summary>
    public bool SecondWarningLevelEnabled { get; init; }

    /// <summary>
    /// Update the notification settings with specific values.
    /// </summary>
    /// <param name="options"></param>
    /// <returns>NotificationSettings</returns>
    public NotificationSettings Update(NotificationSettingsUpdateOptions options)
    {
        // Start from the current do-not-disturb values, so that a null option leaves them
        // unchanged.
        var doNotDisturb = DoNotDisturb;
        var doNotDisturbSelectedvalue = DoNotDisturbSelectedValue;
        var doNotDisturbToDate = DoNotDisturbToDate;

        // When the flag is supplied, the end time is always recomputed from now, whether the flag
        // turns on or off, and an empty selected value falls back to the stored one. Example: with
        // "4" stored, options (true, null) give an end time four hours from now and keep "4".
        if (options.DoNotDisturb is not null)
        {
            // If its not null we check if the value is null as well.
            var input = string.IsNullOrEmpty(options.DoNotDisturbSelectedValue)
                ? doNotDisturbSelectedvalue
                : options.DoNotDisturbSelectedValue;
            // int.Parse throws FormatException for a non-integer value, so a bad selection aborts
            // the whole update before any copy is made.
            doNotDisturbToDate = HoursFromNowInUnixMilliseconds(int.Parse(input));
            doNotDisturb = options.DoNotDisturb.Value;
            doNotDisturbSelectedvalue = input;
        }
        else if (!string.IsNullOrEmpty(options.DoNotDisturbSelectedValue))
        {
            // Only a new duration is given, so the flag keeps its value but the end time restarts
            // from now; "8" chosen at 12:00 ends at 20:00.
            var input = HoursFromNowInUnixMilliseconds(int.Parse(options.DoNotDisturbSelectedValue));
            doNotDisturbToDate = input;
            doNotDisturbSelectedvalue = options.DoNotDisturbSelectedValue;
        }

        // The with expression copies every field and then overrides them; each ?? keeps the
        // current value when the option is null, so passing false clears a flag while null leaves
        // it alone.
        var result = this with
        {
            DoNotDisturb = doNotDisturb,
            DoNotDisturbToDate = doNotDisturbToDate,
            DoNotDisturbSelectedValue = doNotDisturbSelectedvalue,
            NotificationSounds = options.NotificationSounds ?? NotificationSounds,
            NotificationPreview = options.NotificationPreview ?? NotificationPreview,
            DisableAllNotifications = options.DisableAllNotifications ?? DisableAllNotifications,
            Warnings = options.Warnings ?? Warnings,
            PairingSuccess = options.PairingSuccess ?? PairingSuccess,
            UpdateInformation = options.UpdateInformation ?? UpdateInformation,
            FirstWarningLevel = options.FirstWarningLevel ?? FirstWarningLevel,
            SecondWarningLevel = options.SecondWarningLevel ?? SecondWarningLevel,
            SecondWarningLevelEnabled = options.SecondWarningLevelEnabled ?? SecondWarningLevelEnabled
        };

        return result;
    }

    /// <summary>
    /// Each call builds a fresh record whose end time depends on when it was called, so two
    /// defaults built at different times differ.
    /// </summary>
    public static NotificationSettings GetDefault()
    {
        // The end time is filled in even though DoNotDisturb starts false, so a default record
        // already holds a moment one hour after it was built.
        var doNotDisturbToDate = HoursFromNowInUnixMilliseconds(int.Parse(DefaultDoNotDisturbSelectedValue));

        return new NotificationSettings()
        {
            DoNotDisturb = false,
            DoNotDisturbToDate = doNotDisturbToDate,
            DoNotDisturbSelectedValue = DefaultDoNotDisturbSelectedValue,
            NotificationSounds = false,
            NotificationPreview = false,
            DisableAllNotifications = false,
            Warnings = false,
            PairingSuccess = false,
            UpdateInformation = false,
            FirstWarningLevel = DefaultFirstWarningLevel,
            SecondWarningLevel = DefaultSecondWarningLevel,
            SecondWarningLevelEnabled = false
        };
    }

    /// <summary>
    /// Returns Unix time in milliseconds, not seconds, for value hours after the current time; a
    /// negative value gives a past moment. Example: called at 10:00 with 4, it returns the instant
    /// of 14:00 in milliseconds. AddHours throws ArgumentOutOfRangeException if the result leaves
    /// the DateTimeOffset range.
    /// </summary>
    private static long HoursFromNowInUnixMilliseconds(int value)
    {
        var dateAsDateTimeOffset = DateTimeOffset.Now;
        return dateAsDateTimeOffset.AddHours(value).ToUnixTimeMilliseconds();
    }
};
