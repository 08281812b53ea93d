/*
 * Stand-in for the base station's state: one JSON document, seeded from seed.json. A request path
 * names a node of the document under "api": "/api/device/site" is an object, "/api/audio/links"
 * an array, "/api/audio/links/3" the element of that array whose first property is 3. Every change
 * is told to the SSE sessions as a message event on each subscribed path that carries it.
 */
using System.Text;
using System.Text.Json.Nodes;

namespace BaseStation;

public enum Change
{
    Update,
    Create,
    Remove
}

public sealed class DeviceState
{
    private const int AudioChannels = 32;

    private readonly object _gate = new();
    private readonly JsonObject _root;
    private readonly Sessions _sessions;
    private string? _controlPassword;

    public DeviceState(JsonObject seed, Sessions sessions, string deviceAddress, string? serial, string? product)
    {
        _root = seed;
        _sessions = sessions;

        var audio = Find("/api/audio")!;
        if (audio["inputs"] is JsonArray { Count: 0 } inputs)
        {
            for (var i = 0; i < AudioChannels; i++)
            {
                inputs.Add(new JsonObject { ["inputId"] = i, ["name"] = $"Input {i + 1}", ["iemAudiolinkId"] = -1, ["source"] = "dante" });
            }
        }

        if (audio["outputs"] is JsonArray { Count: 0 } outputs)
        {
            for (var i = 0; i < AudioChannels; i++)
            {
                outputs.Add(new JsonObject
                {
                    ["outputId"] = i, ["micAudiolinkId"] = -1, ["commandModeAudioNetwork"] = "On",
                    ["commandModeMadi1"] = "On", ["commandModeMadi2"] = "On"
                });
            }
        }

        var paired = (JsonArray)Find("/api/mts/paired/all")!;
        for (var i = 0; i < paired.Count; i++)
        {
            paired[i] = FromTemplate((JsonObject)paired[i]!);
        }

        Find("/api/interfaces/network/Control/ipv4")!["address"] = deviceAddress;
        if (!string.IsNullOrWhiteSpace(serial))
        {
            Find("/api/device/identity")!["serial"] = serial;
        }

        Find("/api/device/identity")!["product"] = product ?? string.Empty;
    }

    /// <summary>
    /// Basic credentials: the initial user until the device is claimed, then only the control user
    /// with the password of the last claim.
    /// </summary>
    public bool Accepts(string? authorization)
    {
        if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        string userAndPassword;
        try
        {
            userAndPassword = Encoding.UTF8.GetString(Convert.FromBase64String(authorization[6..].Trim()));
        }
        catch (FormatException)
        {
            return false;
        }

        var credentials = _root["credentials"]!;
        lock (_gate)
        {
            return _controlPassword == null
                ? userAndPassword == $"{credentials["initialUser"]}:{credentials["initialPassword"]}"
                : userAndPassword == $"{credentials["controlUser"]}:{_controlPassword}";
        }
    }

    public void Claim(string password)
    {
        lock (_gate)
        {
            _controlPassword = password;
        }
    }

    public string? Read(string path)
    {
        lock (_gate)
        {
            return Find(path)?.ToJsonString();
        }
    }

    /// <summary>
    /// PUT: merges the patch into the object at the path (objects recursively, other values replace).
    /// </summary>
    public bool Update(string path, JsonObject patch)
    {
        lock (_gate)
        {
            if (Find(path) is not JsonObject target)
            {
                return false;
            }

            Merge(target, patch);
            Changed(path, Change.Update);
            return true;
        }
    }

    /// <summary>
    /// POST: adds the item to the array at the path. Its key is the array's key property; when the
    /// item has none, the next free number. Returns the element, or null if there is no array or the
    /// key is taken.
    /// </summary>
    public JsonObject? Add(string path, JsonObject item)
    {
        lock (_gate)
        {
            if (Find(path) is not JsonArray list)
            {
                return null;
            }

            var keyName = list.FirstOrDefault() is JsonObject { Count: > 0 } first ? first.First().Key : item.First().Key;
            var key = item[keyName]?.DeepClone()
                      ?? JsonValue.Create(list.Select(e => e?[keyName] is JsonValue v && v.TryGetValue<int>(out var n) ? n : -1)
                          .DefaultIfEmpty(-1).Max() + 1);
            if (Element(list, key.ToString()) != null)
            {
                return null;
            }

            var element = new JsonObject { [keyName] = key };
            Merge(element, item);
            list.Add(element);
            Changed($"{path}/{key}", Change.Create);
            return element;
        }
    }

    /// <summary>
    /// DELETE: removes the array element at the path.
    /// </summary>
    public bool Remove(string path)
    {
        lock (_gate)
        {
            var slash = path.LastIndexOf('/');
            if (Find(path[..slash]) is not JsonArray list || Element(list, path[(slash + 1)..]) is not { } element)
            {
                return false;
            }

            list.Remove(element);
            Changed(path, Change.Remove);
            return true;
        }
    }

    /// <summary>
    /// Pairing: the pairable terminal with this uid becomes a paired one.
    /// </summary>
    public JsonObject? Pair(int uid)
    {
        lock (_gate)
        {
            if (Find($"/api/mts/pairable/{uid}") is not JsonObject pairable)
            {
                return null;
            }

            var paired = FromTemplate(new JsonObject
            {
                ["mtUid"] = uid, ["name"] = pairable["name"]?.DeepClone(), ["type"] = pairable["type"]?.DeepClone(),
                ["rfChannelId"] = pairable["rfChannelId"]?.DeepClone()
            });
            Remove($"/api/mts/pairable/{uid}");
            return Add("/api/mts/paired/all", paired);
        }
    }

    /// <summary>
    /// A frequency in kHz inside an allowed range that needs no licence key (the licence is never
    /// activated here), on that range's step.
    /// </summary>
    public bool AllowsFrequency(int frequency)
    {
        lock (_gate)
        {
            return ((JsonArray)Find("/api/rf/restrictions/allowedFreq")!).Any(r =>
                r!["electronicKeyRequirements"] is JsonArray { Count: 0 }
                && frequency >= (int)r["start"]! && frequency <= (int)r["end"]!
                && (frequency - (int)r["start"]!) % (int)r["frequencyStepSize"]! == 0);
        }
    }

    /// <summary>
    /// Ids of the antenna ports whose first binding is the scan channel.
    /// </summary>
    public List<string> ScanningPorts()
    {
        lock (_gate)
        {
            return ((JsonArray)Find("/api/rf/antennas")!)
                .Where(p => (string?)p?["bindings"]?[0]?["binding"] == "Scan")
                .Select(p => (string)p!["antennaPortId"]!)
                .ToList();
        }
    }

    public JsonNode? Copy(string path)
    {
        lock (_gate)
        {
            return Find(path)?.DeepClone();
        }
    }

    private JsonObject FromTemplate(JsonObject values)
    {
        var terminal = (JsonObject)_root["mobileTerminalTemplate"]!.DeepClone();
        Merge(terminal, values);
        return terminal;
    }

    private JsonNode? Find(string path)
    {
        JsonNode? node = _root;
        foreach (var segment in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            node = node switch
            {
                JsonObject o => o[segment],
                JsonArray a => Element(a, segment),
                _ => null
            };
        }

        return node;
    }

    private static JsonNode? Element(JsonArray list, string key)
        => list.FirstOrDefault(e => e is JsonObject { Count: > 0 } o && o.First().Value?.ToString() == key);

    private static void Merge(JsonObject target, JsonObject patch)
    {
        foreach (var (name, value) in patch.ToList())
        {
            if (value is JsonObject part && target[name] is JsonObject existing)
            {
                Merge(existing, part);
            }
            else
            {
                target[name] = value?.DeepClone();
            }
        }
    }

    /// <summary>
    /// A change at a path reaches every session subscribed to that path, to a path above it, or to a
    /// path below it. Below an array the event names the element (id "path/key" when the key is a
    /// number, else the array's path); create sends "{}" and then the element, remove sends no data.
    /// </summary>
    private void Changed(string path, Change change)
    {
        foreach (var session in _sessions.All)
        {
            foreach (var subscribed in session.Paths.Keys)
            {
                if (path.StartsWith(subscribed + "/") && Find(subscribed) is JsonArray)
                {
                    var key = path[(subscribed.Length + 1)..].Split('/')[0];
                    var elementPath = $"{subscribed}/{key}";
                    var id = key.All(char.IsAsciiDigit) ? elementPath : subscribed;
                    if (elementPath == path && change == Change.Remove)
                    {
                        session.Removed(id);
                        continue;
                    }

                    if (elementPath == path && change == Change.Create)
                    {
                        session.Message(id, "{}");
                    }

                    if (Find(elementPath) is { } element)
                    {
                        session.Message(id, element.ToJsonString());
                    }
                }
                else if ((path == subscribed || path.StartsWith(subscribed + "/") || subscribed.StartsWith(path + "/"))
                         && Find(subscribed) is JsonObject node)
                {
                    session.Message(subscribed, node.ToJsonString());
                }
            }
        }
    }
}
