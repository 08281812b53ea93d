/*
 * Converts between notification parameters and LiteDB documents. Fixed fields use the names below,
 * and each extra value is flattened into its own top-level field with the ap_ prefix; reading
 * collects those fields back into an ExpandoObject.
 */
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Core.Enums;
using CalleTro.NotificationHub.Core.Models;
using LiteDB;
using System.Dynamic;

namespace CalleTro.NotificationHub.Core.Mappers;

public static class NotificationMapper
{
    public const string Id = "_id";
    public const string NotificationKeyField = "notificationKey";
    public const string SeverityField = "severity";
    public const string TimeStampField = "timeStamp";
    public const string TagsField = "tags";
    public const string Prefix = "ap_";
    /// <summary>
    /// Builds a document with a new Guid id and the severity's enum name, dropping null tags. Extra
    /// values are stored through ToString, so key device with value 42 becomes field ap_device
    /// holding the string 42.
    /// </summary>
    public static BsonDocument MapToDocument(NotificationParameters parameters, NotificationSeverity severity)
    {
        var notificationDocument = new BsonDocument
        {
            [Id] = Guid.NewGuid(),
            [NotificationKeyField] = parameters.NotificationKey,
            [TimeStampField] = parameters.TimeStamp,
            [SeverityField] = severity.ToString()
        };

        if (parameters.Tags != null)
            notificationDocument[TagsField] = new BsonArray(parameters.Tags.Where(tag => tag != null).Select(tag => new BsonValue(tag)));

        if (parameters.AdditionalParameters is not null)
        {
            foreach (var param in parameters.AdditionalParameters)
            {
                notificationDocument[Prefix + param.Key] = param.Value?.ToString();
            }
        }

        return notificationDocument;
    }

    /// <summary>
    /// Reads the fixed fields, copies tags when present and strips the prefix from ap_ fields, so
    /// extra values come back as strings: ap_device returns as device with text 42.
    /// </summary>
    public static HistoryNotificationParameters MapFromDocument(BsonDocument document)
    {
        var id = document[Id].AsGuid;
        var notificationKey = document[NotificationKeyField].AsString;
        var severity = document[SeverityField].AsString;
        var timeStamp = document[TimeStampField].AsDateTime;
        var tags = document[TagsField].AsArray;

        var notificationParameters = new HistoryNotificationParameters
        {
            Id = id,
            NotificationKey = notificationKey,
            Severity = severity,
            TimeStamp = timeStamp,
        };

        if (tags != null)
        {
            var tagList = tags.AsArray.Select(tag => tag.AsString).ToList();
            notificationParameters.Tags = tagList;
        }

        var additionalParameters = new ExpandoObject();
        var hasAdditionalParameters = false;
        var props = document.Where(prop => prop.Key.StartsWith(Prefix)).Select(prop => new
        {
            key = prop.Key.Substring(Prefix.Length),
            value = prop.Value.AsString
        }).Where(x => x.key != null && x.value != null).ToDictionary(x => x.key, x => x.value);

        if (props.Count > 0)
        {
            hasAdditionalParameters = true;
            foreach (var prop in props)
            {
                additionalParameters.TryAdd(prop.Key, prop.Value);
            }
        }

        // Stays null when no prefixed field exists, so JSON output omits it.
        if (hasAdditionalParameters)
            notificationParameters.AdditionalParameters = additionalParameters;

        return notificationParameters;
    }
}
