using System.Text.Json;

namespace CalleTro.SSCv2Connector.Converters;

/// <summary>
/// Reads optional properties of the device's JSON: a missing property, or one of another kind,
/// gives null or the default value.
/// </summary>
public static class JsonConverterExtensions
{
    public static string? TryGetPropertyString(this JsonElement element, string propertyName)
        => element.TryGetProperty(propertyName, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;

    public static string TryGetPropertyStringOrDefault(this JsonElement element, string propertyName, string defaultValue = "")
        => element.TryGetPropertyString(propertyName) ?? defaultValue;

    public static int? TryGetPropertyInt(this JsonElement element, string propertyName)
        => element.TryGetProperty(propertyName, out var value) && value.ValueKind == JsonValueKind.Number
                                                                  && value.TryGetInt32(out var number)
            ? number
            : null;

    public static int TryGetPropertyIntOrDefault(this JsonElement element, string propertyName, int defaultValue = 0)
        => element.TryGetPropertyInt(propertyName) ?? defaultValue;

    public static bool TryGetPropertyBooleanOrDefault(this JsonElement element, string propertyName, bool defaultValue = false)
        => element.TryGetProperty(propertyName, out var value) && value.ValueKind is JsonValueKind.True or JsonValueKind.False
            ? value.GetBoolean()
            : defaultValue;

    /// <summary>
    /// A number is taken as the enum's value, a string as the name of one of its members.
    /// </summary>
    public static T TryGetPropertyEnum<T>(this JsonElement element, string propertyName) where T : struct, Enum
        => element.TryGetPropertyInt(propertyName) is { } number
            ? (T)Enum.ToObject(typeof(T), number)
            : ConvertToEnum<T>(element.TryGetPropertyString(propertyName));

    /// <summary>
    /// Parses a member name, ignoring case; null or an unknown name gives the enum's default.
    /// </summary>
    public static T ConvertToEnum<T>(string? value) where T : struct, Enum
        => Enum.TryParse<T>(value, true, out var result) ? result : default;
}
