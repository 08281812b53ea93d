/*
 * Read model for a stored notification; Severity holds the enum name, and the optional members are
 * left out of JSON when null.
 */
using CalleTro.Contracts.Notifications.Models;
using System.Dynamic;
using System.Text.Json.Serialization;

namespace CalleTro.NotificationHub.Core.Models;

public class HistoryNotificationParameters
{
    public Guid Id { get; set; }
    public string NotificationKey { get; set; } = string.Empty;
    public string Severity { get; set; } = string.Empty;
    public DateTime TimeStamp { get; set; }

    /// <summary>
    /// Null only when the document had no prefixed fields.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public ExpandoObject? AdditionalParameters { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Tags { get; set; }
}
