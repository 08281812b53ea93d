/*
 * Holds the data a notification is shown with, and offers factories that fill it with a severity
 * and a single tag. Each factory stamps the current UTC time at the call and copies the key and
 * optional extra parameters. Each call also builds a new tags list, so two results never share
 * one. The Required attributes take effect only when DataAnnotations validation is run on the
 * record.
 */
using System.ComponentModel.DataAnnotations;

namespace CalleTro.Contracts.Notifications.Models;

/// <summary>
/// Represents the parameters required for displaying a notification.
/// </summary>
public record NotificationParameters
{
    /// <summary>
    /// Gets or sets the timestamp when the notification was created.
    /// </summary>
    [Required]
    public DateTime TimeStamp { get; set; }

    /// <summary>
    /// Gets or sets the unique key identifying the notification.
    /// </summary>
    [Required]
    public string NotificationKey { get; set; } = null!;

    /// <summary>
    /// Gets or sets the severity level of the notification (e.g., "success", "error").
    /// </summary>
    public string? Severity { get; set; }

    /// <summary>
    /// Gets or sets additional parameters as a dynamic object.
    /// </summary>
    public System.Dynamic.ExpandoObject? AdditionalParameters { get; set; }

    // ------------------------
    // Extra Metadata properties
    // ------------------------
    public List<string>? Tags { get; set; }

    /// <summary>
    /// Has the same severity as the software error factory; only the tag differs, Hardware instead
    /// of Software.
    /// </summary>
    public static NotificationParameters CreateNotificationHardwareError(string notificationKey, System.Dynamic.ExpandoObject? additionalParameters = null)
    {
        return new NotificationParameters
        {
            TimeStamp = DateTime.UtcNow,
            NotificationKey = notificationKey,
            Severity = "error",
            AdditionalParameters = additionalParameters,
            Tags = ["Hardware"]
        };


    }

    /// <summary>
    /// Gives severity "success" with tag Software; SuccessNotification.Create delegates here.
    /// </summary>
    public static NotificationParameters CreateNotificationSoftwareSuccess(string notificationKey, System.Dynamic.ExpandoObject? additionalParameters = null)
    {
        return new NotificationParameters
        {
            TimeStamp = DateTime.UtcNow,
            NotificationKey = notificationKey,
            Severity = "success",
            AdditionalParameters = additionalParameters,
            Tags = ["Software"]
        };
    }

    /// <summary>
    /// Gives severity "error" with tag Software; ErrorNotification.Create delegates here and passes
    /// the key and extra parameters unchanged.
    /// </summary>
    public static NotificationParameters CreateNotificationSoftwareError(string notificationKey, System.Dynamic.ExpandoObject? additionalParameters = null)
    {
        return new NotificationParameters
        {
            TimeStamp = DateTime.UtcNow,
            NotificationKey = notificationKey,
            Severity = "error",
            AdditionalParameters = additionalParameters,
            Tags = ["Software"]
            
        };
    }
}
