/*
 * Turns one JSON object for an antenna port into an AntennaPort model by parsing it into a
 * JsonDocument and reading each property through the extension helpers. Read first builds the port
 * configuration and its bindings list. It then sets the interference, warning and temperature
 * values on the resulting model. ConvertAntennaPortInterference fills in the nested interference,
 * residual and main interferer data. Write does not mirror Read; it serializes the model with the
 * connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Models;
using static CalleTro.DeviceApiHub.Contracts.Models.Interference;

namespace CalleTro.SSCv2Connector.Converters;

public class AntennaPortConverter : JsonConverter<AntennaPort>
{
    public override AntennaPort Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        // ParseValue consumes exactly one JSON value from the reader and moves the reader past it.
        // Every value is copied out of the document before the document is disposed at the end of
        // Read, because its elements cannot be used after disposal.
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        var antennaPortId = root.TryGetPropertyStringOrDefault("antennaPortId");
        var state = root.TryGetPropertyString("state");
        var errorStateDetails = root.TryGetPropertyString("errorStateDetails");
        var type = root.TryGetPropertyString("type");
        var version = root.TryGetPropertyString("version");
        var identify = root.TryGetPropertyBooleanOrDefault("identify", false);
        var swUpdateProgress = root.TryGetPropertyInt("swUpdateProgress");
        var bindings = new List<AntennaPortBinding>();

        // GetProperty throws KeyNotFoundException when "bindings" is absent, and EnumerateArray
        // throws when it is not an array, so unlike the other fields this one is required.
        foreach (var element in root.GetProperty("bindings").EnumerateArray())
        {
            var subAntennaId = element.TryGetPropertyIntOrDefault("subAntennaId");
            // Each binding entry passes "Off" as the default argument for binding and false for
            // mismatch; an empty array yields an empty Bindings list.
            var binding = element.TryGetPropertyStringOrDefault("binding", "Off");
            var mismatch = element.TryGetPropertyBooleanOrDefault("mismatch", false);
            var antennaPortBinding = new AntennaPortBinding(subAntennaId, binding, mismatch);
            bindings.Add(antennaPortBinding);
        }

        var antennaPort = new AntennaPort(new AntennaPortConfiguration(new AntennaPortIdentifier(antennaPortId), type)
        {
            State = state,
            Version = version,
            SoftwareUpdateProgress = swUpdateProgress,
            ErrorStateDetails = errorStateDetails,
            Identify = identify,
            Bindings = bindings
        });

        antennaPort.Interference = ConvertAntennaPortInterference(root);
        antennaPort.WarningHighTemperature = root.TryGetPropertyBooleanOrDefault("warningHighTemperature");
        antennaPort.WarningPacketError = root.TryGetPropertyBooleanOrDefault("warningPacketError");

        antennaPort.Temperature = root.TryGetPropertyIntOrDefault("temperature");
        antennaPort.TemperatureHigh = root.TryGetPropertyIntOrDefault("temperatureHigh");
        antennaPort.TemperatureCritical = root.TryGetPropertyIntOrDefault("temperatureCritical");
        return antennaPort;
    }

    /// <summary>
    /// Returns AntennaPortInterference.Default when the "interference" property is absent.
    /// Otherwise it builds a new object and assigns Residual and MainInterferers only when those
    /// sub-properties exist.
    /// </summary>
    private static AntennaPortInterference ConvertAntennaPortInterference(JsonElement root)
    {
        if (root.TryGetProperty("interference", out var interferenceElement))
        {
            var antennaPortInterference = new AntennaPortInterference
            {
                Severity = JsonConverterExtensions.ConvertToEnum<Severity>(
                    interferenceElement.TryGetPropertyString("severity")),
                TotalPower = interferenceElement.TryGetPropertyIntOrDefault("totalPower")
            };

            if (interferenceElement.TryGetProperty("residual", out var residualElement))
            {
                var residual = new Residual
                {
                    Severity =
                        JsonConverterExtensions.ConvertToEnum<Severity>(
                            residualElement.TryGetPropertyString("severity")),
                    Power = residualElement.TryGetPropertyIntOrDefault("power")
                };

                antennaPortInterference.Residual = residual;
            }

            if (interferenceElement.TryGetProperty("mainInterferers", out var mainInterferersElement))
            {
                var mainInterferers = new List<MainInterferers>();

                // Each array element becomes one MainInterferers entry, kept in array order, and
                // its severity string goes through ConvertToEnum<Severity>.
                foreach (var interferer in mainInterferersElement.EnumerateArray())
                {
                    var mainInterferer = new MainInterferers
                    {
                        Severity =
                            JsonConverterExtensions.ConvertToEnum<Severity>(
                                interferer.TryGetPropertyString("severity")),
                        Power = interferer.TryGetPropertyIntOrDefault("power"),
                        Frequency = interferer.TryGetPropertyIntOrDefault("frequency")
                    };

                    mainInterferers.Add(mainInterferer);
                }

                antennaPortInterference.MainInterferers = mainInterferers;
            }

            return antennaPortInterference;
        }

        return AntennaPortInterference.Default;
    }

    /// <summary>
    /// The options argument is ignored, so the output always follows
    /// Connector.DefaultJsonSettings.JsonSerializerSettings whatever options the caller used.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, AntennaPort value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
    }
}
