/*
 * Runs device-module jobs against the hosted program through the shared HostFixture client. Each
 * test starts its own StandIn on its own loopback address at the fixture's device port. Tests that
 * need a base station in a production call AddToNewProduction, which creates a production, sets it
 * Online, claims the device, adds it and polls until its stateInProduction reads Online. Hub
 * expectations are created with Listen before the request or device change that should raise them,
 * and are awaited afterwards within the 30-second Wait.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs D1–D6 of the device API hub (029, 015, 018) through the program as its start joins it, each
/// against base-station stand-ins on loopback addresses of its own (127.0.0.5x).
/// </summary>
[Collection(HostCollection.Name)]
public class DeviceJobsTests(HostFixture host)
{
    private const string Api = "api/devicemodule";
    /// <summary>
    /// Numeric stateInProduction values that the tests compare against in hub events and in
    /// base-station reads.
    /// </summary>
    private const int Offline = 1;
    private const int Online = 2;
    /// <summary>
    /// Bounds every hub-event await and the polling loop in AddToNewProduction.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    private readonly HttpClient _client = host.Client;
    /// <summary>
    /// Every StandIn in this class listens on this one port, so tests tell devices apart only by
    /// their IP address.
    /// </summary>
    private readonly int _port = host.DevicePort;

    [Fact]
    public async Task D1_search_finds_a_base_station_and_refuses_the_rest()
    {
        await using var baseStation = await StandIn.Start("127.0.0.51", _port);
        // The extra argument starts this StandIn as "other-device"; the search below expects it to
        // be refused with the not-a-base-station message.
        await using var otherDevice = await StandIn.Start("127.0.0.52", _port, "other-device");

        Assert.Equal(HttpStatusCode.Created, (await Search(baseStation.Ip)).StatusCode);
        await AssertRefused(Search(otherDevice.Ip), HttpStatusCode.BadRequest, "api_error_basesation_device_not_bs");
        // 256 is outside the 0–255 range of an IPv4 octet, so this address is refused as an
        // invalid pattern with 400.
        await AssertRefused(Search("127.0.0.256"), HttpStatusCode.BadRequest, "api_error_ip_address_invalid_pattern");
        // No StandIn is started at .59, so the search is expected to fail with 404 and the
        // cannot-connect message.
        await AssertRefused(Search("127.0.0.59"), HttpStatusCode.NotFound, "api_error_basestation_cannot_connect_with_device");
    }

    [Fact]
    public async Task D2_reads_a_device_by_its_address()
    {
        await using var device = await StandIn.Start("127.0.0.53", _port);
        // Before Claim, the same read is refused with 400; after Claim, the read below succeeds.
        await AssertRefused(_client.GetAsync($"{Api}/device/{device.Ip}"), HttpStatusCode.BadRequest, "api_error_basestation_cannot_connect_with_device");
        await Claim(device.Ip);

        var read = await Data(await _client.GetAsync($"{Api}/device/{device.Ip}"));

        // Reads the identity straight from the StandIn so the serial can be compared with the
        // deviceId the API reports; the tuple compare checks both fields in one assertion.
        var identity = await DeviceGet(device.Ip, "/api/device/identity");
        Assert.Equal((identity.GetProperty("serial").GetString(), device.Ip),
            (read.GetProperty("deviceId").GetString(), read.GetProperty("ipAddress").GetString()));
    }

    [Fact]
    public async Task D3_identify_turns_on_the_identification_of_the_device_and_reports_it()
    {
        await using var device = await StandIn.Start("127.0.0.54", _port);
        // id is the base-station id returned when the device is added, used to filter hub events.
        var id = await AddToNewProduction(device.Ip);
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        // Registered before the PUT so an event raised right after the request is still matched.
        var identifying = Listen(hub, "DeviceIdentifyingChanged",
            e => e.GetProperty("baseStationId").GetInt32() == id && e.GetProperty("identifying").GetBoolean());

        Assert.True((await Data(await _client.PutAsync($"{Api}/device/identify?id={id}", null))).GetBoolean());

        await identifying.WaitAsync(Wait);
        Assert.True((await DeviceGet(device.Ip, "/api/device/identification")).GetProperty("visual").GetBoolean());
        // An id with no base station must not report success.
        Assert.False((await _client.PutAsync($"{Api}/device/identify?id=99999", null)).IsSuccessStatusCode);
    }

    [Fact]
    public async Task D4_a_changed_device_key_is_refused_until_its_removal_is_accepted()
    {
        await using var device = await StandIn.Start("127.0.0.55", _port);
        Assert.Equal(HttpStatusCode.Created, (await Search(device.Ip)).StatusCode);
        // The test relies on this restart giving the device a key different from the one seen by
        // the first search.
        await device.Stop();
        await device.Start();
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        var notValid = Listen(hub, "CertificateNotValid", e => e.GetProperty("ip").GetString() == device.Ip);

        // After the restart, search fails with 404, and the sscv2 hub is expected to raise
        // CertificateNotValid for this address.
        await AssertRefused(Search(device.Ip), HttpStatusCode.NotFound, "api_error_basestation_cannot_connect_with_device");
        await notValid.WaitAsync(Wait);

        // Once the removal is accepted, a search of the same address succeeds again with 201.
        Assert.True((await Data(await _client.PutAsync($"{Api}/device/acceptCertificateRemoval?ip={device.Ip}", null))).GetBoolean());
        Assert.Equal(HttpStatusCode.Created, (await Search(device.Ip)).StatusCode);
    }

    [Fact]
    public async Task D5_changes_on_the_device_reach_both_hubs()
    {
        await using var device = await StandIn.Start("127.0.0.56", _port);
        var id = await AddToNewProduction(device.Ip);
        // Name changes are awaited on the device API hub, and PSU and RF changes on the sscv2 hub,
        // so both connections are needed.
        await using var deviceHub = await host.ConnectHub("/api/deviceApiHub");
        await using var sscv2Hub = await host.ConnectHub("/api/sscv2Hub");
        var renamed = Listen(deviceHub, "DevicePropertyChanged",
            e => e.GetProperty("id").GetInt32() == id && e.GetProperty("deviceName").GetString() == "Renamed on the device");
        var powerSupply = Listen(sscv2Hub, "PsuStateChanged", e => e.GetProperty("baseStationId").GetInt32() == id);
        var rfChannel = Listen(sscv2Hub, "RfChannelChanged", e => e.GetProperty("baseStationId").GetInt32() == id);

        // These writes go to the StandIn's own API, not through the program, so the events must
        // come from the program noticing the changes on the device.
        await DevicePut(device.Ip, "/api/device/site", new { deviceName = "Renamed on the device" });
        await DevicePut(device.Ip, "/api/health/psu", new { psu2 = "Disconnected" });
        await DevicePut(device.Ip, "/api/rf/channels/1", new { txPower = 20 });

        await Task.WhenAll(renamed, powerSupply, rfChannel).WaitAsync(Wait);
        // Besides the hub event, the stored base station must carry the new name.
        Assert.Equal("Renamed on the device", (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("deviceName").GetString());
    }

    [Fact]
    public async Task D6_the_health_check_takes_a_silent_device_offline_and_back_online()
    {
        await using var device = await StandIn.Start("127.0.0.57", _port);
        var id = await AddToNewProduction(device.Ip);
        await using var deviceHub = await host.ConnectHub("/api/deviceApiHub");
        await using var sscv2Hub = await host.ConnectHub("/api/sscv2Hub");
        // Both Offline and Online listeners exist before Pause, because the device is only
        // expected to go Offline and then come back.
        var offline = Listen(deviceHub, "DevicePropertyChanged",
            e => e.GetProperty("id").GetInt32() == id && e.GetProperty("stateInProduction").GetInt32() == Offline);
        var online = Listen(deviceHub, "DevicePropertyChanged",
            e => e.GetProperty("id").GetInt32() == id && e.GetProperty("stateInProduction").GetInt32() == Online);
        var available = Listen(sscv2Hub, "DeviceAvailableForReconnection", e => e.GetProperty("deviceIp").GetString() == device.Ip);

        // Pausing makes the device silent, and the health check is expected to mark it Offline.
        device.Pause();
        await offline.WaitAsync(Wait);
        Assert.Equal(Offline, await StateInProduction(id));

        // After Resume, the device must go back Online and also be announced as available for
        // reconnection.
        device.Resume();
        await Task.WhenAll(online, available).WaitAsync(Wait);
        Assert.Equal(Online, await StateInProduction(id));
    }

    /// <summary>
    /// Returns the raw response so callers can check either the status or the refusal message.
    /// </summary>
    private Task<HttpResponseMessage> Search(string ip) =>
        _client.PostAsJsonAsync($"{Api}/device/search", new { ipAddress = ip });

    /// <summary>Claims the device without a password (its initial user stays active).</summary>
    private async Task Claim(string ip) =>
        await Data(await _client.PostAsJsonAsync($"{Api}/authenticationstate/claim", new { ipAddress = ip, password = (string?)null }));

    /// <summary>A new production set Online (so in sync), the device claimed and added to it (B1).</summary>
    private async Task<int> AddToNewProduction(string ip)
    {
        // The production name gets the first 8 hex digits of a new GUID, so repeated runs do not
        // reuse a name.
        var production = (await Data(await _client.PostAsJsonAsync("api/productionmodule/StageProduction",
            new { name = "Devices " + Guid.NewGuid().ToString("N")[..8] }))).GetProperty("id").GetInt32();
        await Data(await _client.PutAsync($"api/productionmodule/StageProduction/{production}/Online", null));
        await Claim(ip);
        // The add endpoint returns the new base-station id as a bare integer.
        var id = (await Data(await _client.PostAsJsonAsync($"{Api}/basestation/{production}/devices", new { ipAddress = ip }))).GetInt32();
        // Polls every 100 ms and fails the assertion once the 30-second deadline has passed
        // without Online.
        var deadline = DateTime.UtcNow + Wait;
        while (await StateInProduction(id) != Online)
        {
            Assert.True(DateTime.UtcNow < deadline, "the device did not come online");
            await Task.Delay(100);
        }

        return id;
    }

    private async Task<int> StateInProduction(int id) =>
        (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("stateInProduction").GetInt32();

    /// <summary>
    /// Both helpers forward to the StandIn statics with this class's device port filled in.
    /// </summary>
    private Task<JsonElement> DeviceGet(string ip, string path) => Tests.StandIn.DeviceGet(ip, _port, path);

    private Task DevicePut(string ip, string path, object body) => Tests.StandIn.DevicePut(ip, _port, path, body);

    /// <summary>
    /// Awaits the call, then checks both the status and the "message" field of the JSON body.
    /// </summary>
    private static async Task AssertRefused(Task<HttpResponseMessage> call, HttpStatusCode status, string message)
    {
        var response = await call;
        Assert.Equal(status, response.StatusCode);
        Assert.Equal(message, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("message").GetString());
    }
}
