/*
 * Integration tests for base-station jobs, each driving the running program over HTTP and watching
 * its two SignalR hubs and its message bus. Every test starts a StandIn device on its own loopback
 * address and disposes it at the end. Most tests claim the device, add it to a fresh production,
 * and then check both sides: the program's answers and the device's own state, read from its HTTP
 * API. Private helpers build the requests, and `Until` polls for effects that arrive
 * asynchronously, with a 15-second limit set by `Wait`.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using CalleTro.Contracts.BaseStation;
using CalleTro.Contracts.MobileTerminals;
using CalleTro.Contracts.Production;
using CalleTro.Matching.Shared.Events;
using MassTransit;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs B1–B7 and B15–B18 of the base stations (026, 019, 020) through the program as its start
/// joins it, each against its own base-station stand-in on a loopback address (a new address per
/// test: each stand-in start makes a new device key, which the program would refuse on a known
/// address).
/// </summary>
[Collection(HostCollection.Name)]
public class BaseStationJobsTests(HostFixture host)
{
    private const string Api = "api/devicemodule";
    private const string StrongPassword = "Str0ng!Passw0rd";
    /// <summary>
    /// Upper limit for each hub wait and for each `Until` poll loop in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
    private readonly HttpClient _client = host.Client;
    /// <summary>
    /// Port on which every StandIn listens; only the loopback address differs between tests.
    /// </summary>
    private readonly int _devicePort = host.DevicePort;

    [Fact]
    public async Task B1_B2_B3_add_list_and_remove_a_base_station()
    {
        // `await using` stops the StandIn device when the test ends, even if an assertion fails.
        await using var device = await StandIn("127.0.0.21");
        var production = await Production();
        // The device must be claimed before `Add`, and `Claim` also asserts that the first claim
        // answers "InitialUserActive".
        await Claim(device.Ip);

        var id = await Add(production, device.Ip);

        Assert.Contains((await Data(await _client.GetAsync($"{Api}/basestation"))).EnumerateArray(),
            b => b.GetProperty("id").GetInt32() == id && b.GetProperty("ipAddress").GetString() == device.Ip);
        var read = await Data(await _client.GetAsync($"{Api}/basestation/{id}"));
        Assert.Equal(("Stand-in", production), (read.GetProperty("deviceName").GetString(), read.GetProperty("productionId").GetInt32()));
        var dbState = await _client.GetFromJsonAsync<JsonElement>($"{Api}/basestation/GetDbState");
        Assert.Contains(dbState.EnumerateArray(), b => b.GetProperty("id").GetInt32() == id);
        // Adding the same address to the same production a second time must be refused with
        // BadRequest and the duplicate-device message.
        var again = await PostAdd(production, device.Ip);
        Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
        Assert.Equal("api_error_device_with_given_device_id_already_exists_in_production", await Message(again));

        // The first delete returns true, after which a read answers 404 and a second delete
        // answers 404 with the not-found message.
        Assert.True((await Data(await _client.DeleteAsync($"{Api}/basestation/{id}"))).GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"{Api}/basestation/{id}")).StatusCode);
        var deletedAgain = await _client.DeleteAsync($"{Api}/basestation/{id}");
        Assert.Equal(HttpStatusCode.NotFound, deletedAgain.StatusCode);
        Assert.Equal("api_error_basestation_with_id_was_not_found", await Message(deletedAgain));
    }

    /// <summary>
    /// 0 is expected to fail validation with BadRequest, while 99999 passes validation and is
    /// expected to match no production, giving NotFound.
    /// </summary>
    [Theory]
    [InlineData(0, HttpStatusCode.BadRequest, "api_error_production_id_is_not_valid")]
    [InlineData(99999, HttpStatusCode.NotFound, "api_error_production_was_not_found")]
    public async Task B1_refuses_an_invalid_or_unknown_production(int production, HttpStatusCode status, string message)
    {
        var response = await PostAdd(production, "127.0.0.20");

        Assert.Equal(status, response.StatusCode);
        Assert.Equal(message, await Message(response));
    }

    [Fact]
    public async Task B4_B5_site_rename_and_pairing_reach_both_hubs()
    {
        await using var device = await StandIn("127.0.0.22");
        var id = await Add(await Production(), device.Ip, claim: true);
        await using var deviceHub = await host.ConnectHub("/api/deviceApiHub");
        await using var sscv2Hub = await host.ConnectHub("/api/sscv2Hub");
        // All three listeners are registered before the PUTs, because `Listen` only sees messages
        // that arrive after it is set up.
        var renamed = Listen(deviceHub, "DevicePropertyChanged",
            e => e.GetProperty("id").GetInt32() == id && e.GetProperty("deviceName").GetString() == "Stage left");
        // Pairing has to show on both hubs: as a property change on the device hub here, and as
        // `DevicePairingChanged` on the sscv2 hub.
        var pairingProperty = Listen(deviceHub, "DevicePropertyChanged",
            e => e.GetProperty("id").GetInt32() == id && e.GetProperty("pairingEnabled").GetBoolean());
        var pairing = Listen(sscv2Hub, "DevicePairingChanged",
            e => e.GetProperty("baseStationId").GetInt32() == id && e.GetProperty("pairingEnabled").GetBoolean());

        Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/basestation/{id}/site", new { deviceName = "Stage left" }))).GetBoolean());
        // The rename has to reach the hub before pairing starts, so each `DevicePropertyChanged`
        // listener matches its own change.
        await renamed.WaitAsync(Wait);
        Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/basestation/{id}/pairingEnabled", new { pairingEnabled = true }))).GetBoolean());
        await Task.WhenAll(pairing, pairingProperty).WaitAsync(Wait);

        Assert.Equal("Stage left", (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("deviceName").GetString());
        // A rename of an unknown id must answer 404.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsJsonAsync($"{Api}/basestation/99999/site", new { deviceName = "x" })).StatusCode);
    }

    [Fact]
    public async Task B6_frequency_scan_settings_reach_the_device_and_a_wrong_antenna_port_is_refused()
    {
        await using var device = await StandIn("127.0.0.23");
        var id = await Add(await Production(), device.Ip, claim: true);

        // The device is online once its connection is up, which follows the add.
        await Until(async () => (await _client.PutAsJsonAsync($"{Api}/basestation/{id}/frequencyScan",
            new { active = true, antennaPortId = 2, antennaPortChannelId = 0, bandwidthResolution = 0, sweepTime = 500, refLevel = -30 })).IsSuccessStatusCode);

        // Antenna port 2 shows up on the device as scan path "c" (0 is "a", 3 is "d" in
        // `ConfigJobsTests`), and a `bandwidthResolution` of 0 is read back as "40kHz".
        var config = await DeviceGet(device.Ip, "/api/rf/scan/c/0/config");
        Assert.Equal(("40kHz", 500, -30), (config.GetProperty("rbw").GetString(), config.GetProperty("sweepTime").GetInt32(), config.GetProperty("refLevel").GetInt32()));
        // Port 4 must be refused. Only the failure status is checked here; `ConfigJobsTests`
        // checks the message.
        var wrongPort = await _client.PutAsJsonAsync($"{Api}/basestation/{id}/frequencyScan",
            new { active = true, antennaPortId = 4, antennaPortChannelId = 0, bandwidthResolution = 1 });
        Assert.False(wrongPort.IsSuccessStatusCode);
    }

    [Fact]
    public async Task B7_psu_state_is_reset_only_when_the_device_is_offline()
    {
        await using var device = await StandIn("127.0.0.24");
        var id = await Add(await Production(), device.Ip, claim: true);

        // While the device is online, the reset must be refused with
        // "api_error_basestation_must_be_offline".
        var online = await _client.PutAsync($"{Api}/basestation/{id}/resetPsuState", null);
        Assert.Equal(HttpStatusCode.BadRequest, online.StatusCode);
        Assert.Equal("api_error_basestation_must_be_offline", await Message(online));

        await device.Stop();
        // After `Stop`, the program needs time to see the device as offline, so the reset is
        // retried until it succeeds.
        await Until(async () => (await _client.PutAsync($"{Api}/basestation/{id}/resetPsuState", null)).IsSuccessStatusCode);
    }

    [Fact]
    public async Task B15_usage_mark_is_read_set_and_cleared_under_solo_control()
    {
        await using var device = await StandIn("127.0.0.25");
        await Claim(device.Ip);
        var production = await Production();
        // Solo control is switched on for the production before the usage mark is set through it.
        Assert.True((await Data(await _client.PutAsync($"api/productionmodule/StageProduction/{production}/SetSoloControl", null))).GetBoolean());

        Assert.False(await UsedByOther(device.Ip));
        Assert.True((await Data(await _client.PutAsync($"{Api}/usagemark/{device.Ip}/SetInUseState/true/{production}", null))).GetBoolean());

        // Once the mark is set, the device's own `usedBy` is non-empty, yet `UsedByOther` stays
        // false because the mark is this instance's own.
        Assert.False(string.IsNullOrEmpty((await DeviceGet(device.Ip, "/api/ssc/usagemark")).GetProperty("usedBy").GetString()));
        Assert.False(await UsedByOther(device.Ip));
        Assert.True((await Data(await _client.PutAsync($"{Api}/usagemark/{device.Ip}/SetInUseState/false/{production}", null))).GetBoolean());
        // Clearing the mark leaves `usedBy` as an empty string on the device.
        Assert.Equal("", (await DeviceGet(device.Ip, "/api/ssc/usagemark")).GetProperty("usedBy").GetString());
        // 300 is outside the 0–255 range of an IPv4 octet, so the address must fail the pattern
        // check.
        var invalidIp = await _client.GetAsync($"{Api}/usagemark/300.1.2.3/IsUsedByOtherInstance");
        Assert.Equal(HttpStatusCode.BadRequest, invalidIp.StatusCode);
        Assert.Equal("api_error_ip_address_invalid_pattern", await Message(invalidIp));
        var unknownProduction = await _client.PutAsync($"{Api}/usagemark/{device.Ip}/SetInUseState/true/99999", null);
        Assert.Equal("api_error_production_was_not_found", await Message(unknownProduction));
    }

    [Fact]
    public async Task B15_B1_a_device_marked_by_another_instance_is_refused_until_the_mark_runs_out()
    {
        await using var device = await StandIn("127.0.0.26");
        await Claim(device.Ip);
        // Writes the mark straight to the device under a different owner with `timer` 2, so the
        // program sees the device as used by another instance.
        await DevicePut(device.Ip, "/api/ssc/usagemark", new { usedBy = "other-desk-1234", timer = 2 });

        Assert.True(await UsedByOther(device.Ip));
        var production = await Production();
        var add = await PostAdd(production, device.Ip);
        Assert.Equal(HttpStatusCode.BadRequest, add.StatusCode);
        Assert.Equal("api_error_authentication_device_not_free", await Message(add));
        // Waits, up to `Wait`, for that mark to run out; after that the same add must succeed and
        // return a positive id.
        await Until(async () => !await UsedByOther(device.Ip));
        Assert.True(await Add(production, device.Ip) > 0);
    }

    [Fact]
    public async Task B16_claim_password_is_checked_stored_encrypted_and_reused()
    {
        await using var device = await StandIn("127.0.0.27");

        // "short" must fail the password rules, and then `StrongPassword` must claim the device.
        var weak = await ClaimResponse(device.Ip, "short");
        Assert.Equal(HttpStatusCode.BadRequest, weak.StatusCode);
        Assert.Equal("api_error_authentication_password_not_meets_requirements", await Message(weak));
        Assert.Equal("DeviceClaimed", await Message(await ClaimResponse(device.Ip, StrongPassword)));

        // Reads the raw bytes of every Auth*.db file under the data folder. "BS0000001" must
        // appear in them, but the plain password must not.
        var stored = Directory.GetFiles(host.DataFolder, "Auth*.db", SearchOption.AllDirectories).Select(File.ReadAllBytes).ToList();
        Assert.Contains(stored, bytes => Contains(bytes, "BS0000001"));
        Assert.DoesNotContain(stored, bytes => Contains(bytes, StrongPassword));
        // A client without credentials is refused by the device with 401, showing that the claim
        // protected it.
        Assert.Equal(HttpStatusCode.Unauthorized, (await DeviceClient(device.Ip).GetAsync("/api/device/site")).StatusCode);
        // A claim with no password reuses the stored one. Its HTTP call succeeds (`Data` asserts
        // this), and the device's status comes back as the data value: 200 here, 401 for the wrong
        // password below.
        var reused = await ClaimResponse(device.Ip, null);
        Assert.Equal((200, "DeviceClaimed"), ((await Data(reused)).GetInt32(), await Message(reused)));
        var wrong = await ClaimResponse(device.Ip, "Wr0ng!Passw0rd");
        Assert.Equal((401, "ControlUserEnteredPasswordInvalid"), ((await Data(wrong)).GetInt32(), await Message(wrong)));
    }

    [Fact]
    public async Task B17_licence_entitlement_is_read_activation_is_refused_and_rf_restrictions_are_licence_free()
    {
        await using var device = await StandIn("127.0.0.28");
        var id = await Add(await Production(), device.Ip, claim: true);

        var entitlement = await _client.GetAsync($"{Api}/authenticationstate/LicenseEntitlement/{device.Ip}");
        Assert.Equal(("NOT_ACTIVATED", "LicenseRequired"), ((await Data(entitlement)).GetProperty("state").GetString(), await Message(entitlement)));
        // Both codes are 18 characters long. The all-digit code is refused by the activation,
        // while the one ending in "X" is rejected as malformed; both answer Conflict.
        var refused = await Activate(device.Ip, "123456789012345678");
        Assert.Equal((HttpStatusCode.Conflict, "FAILED_ACTIVATION_REFUSED"), (refused.StatusCode, await Message(refused)));
        var malformed = await Activate(device.Ip, "12345678901234567X");
        Assert.Equal((HttpStatusCode.Conflict, "FAILED_CODE_INVALID"), (malformed.StatusCode, await Message(malformed)));

        var restrictions = await Data(await _client.GetAsync($"{Api}/authenticationstate/License/rfrestrictions/{id}"));
        // Every allowed frequency must list no electronic-key requirements.
        Assert.All(restrictions.GetProperty("allowedFreq").EnumerateArray(), f => Assert.Empty(f.GetProperty("electronicKeyRequirements").EnumerateArray()));
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"{Api}/authenticationstate/License/rfrestrictions/99999")).StatusCode);
    }

    [Fact]
    public async Task B18_consumers_act_on_the_module_messages()
    {
        await using var device = await StandIn("127.0.0.29");
        var production = await Production();
        // Added with the pull strategy. Terminal uid 1001 is read from the station, so the StandIn
        // is expected to bring it already paired.
        var id = await Add(production, device.Ip, claim: true, pull: true);
        var bus = host.Factory.Services.GetRequiredService<IBus>();
        var terminal = (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("mobileTerminals").EnumerateArray()
            .Single(t => t.GetProperty("uid").GetInt32() == 1001).GetProperty("mobileTerminalId").GetInt32();

        await bus.Publish(new MobileTerminalRemovedFromProduction(id, terminal));
        // Removing the terminal from the production is expected to empty the device's audio links.
        await Until(async () => (await DeviceGet(device.Ip, "/api/audio/links")).GetArrayLength() == 0);

        await bus.Publish(new ProductionStartedEvent(production));
        await Until(async () => await StateInProduction(id) == 1);

        Assert.True((await Data(await _client.PutAsync($"api/productionmodule/StageProduction/{production}/Online", null))).GetBoolean());
        await bus.Publish(new DeviceMatchingCompleted(production, id, device.Ip));
        // Half a second passes between publishing and the rename made directly on the device. The
        // rename must then reach the program's record of the station.
        await Task.Delay(500);
        await DevicePut(device.Ip, "/api/device/site", new { deviceName = "After matching" });
        await Until(async () => (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("deviceName").GetString() == "After matching");

        await bus.Publish(new ProductionDeletedEvent(production, null, null));
        // After the production is deleted, `stateInProduction` is expected to go back to 0.
        await Until(async () => await StateInProduction(id) == 0);

        await bus.Publish(new BaseStationRemovedFromProductionEvent(id, production));
        // Removing the station from the production is expected to delete it, so its read answers
        // 404.
        await Until(async () => (await _client.GetAsync($"{Api}/basestation/{id}")).StatusCode == HttpStatusCode.NotFound);
    }

    private Task<StandIn> StandIn(string ip) => Tests.StandIn.Start(ip, _devicePort);

    private async Task<int> Production()
    {
        // The first 8 hex digits of a new Guid keep each production's name distinct between tests.
        var response = await _client.PostAsJsonAsync("api/productionmodule/StageProduction", new { name = "Show " + Guid.NewGuid().ToString("N")[..8], icon = "mic" });
        return (await Data(response)).GetProperty("id").GetInt32();
    }

    private Task<HttpResponseMessage> ClaimResponse(string ip, string? password) =>
        _client.PostAsJsonAsync($"{Api}/authenticationstate/claim", new { ipAddress = ip, password });

    private async Task Claim(string ip) => Assert.Equal("InitialUserActive", await Message(await ClaimResponse(ip, null)));

    private Task<HttpResponseMessage> PostAdd(int production, string ip, bool pull = false) =>
        _client.PostAsJsonAsync($"{Api}/basestation/{production}/devices", new { ipAddress = ip, enablePullStrategy = pull });

    /// <summary>
    /// With `claim` the device is claimed first. The add's data value is the new base-station id.
    /// </summary>
    private async Task<int> Add(int production, string ip, bool claim = false, bool pull = false)
    {
        if (claim)
        {
            await Claim(ip);
        }

        return (await Data(await PostAdd(production, ip, pull))).GetInt32();
    }

    private async Task<bool> UsedByOther(string ip) =>
        (await Data(await _client.GetAsync($"{Api}/usagemark/{ip}/IsUsedByOtherInstance"))).GetBoolean();

    private Task<HttpResponseMessage> Activate(string ip, string code) =>
        _client.PostAsJsonAsync($"{Api}/authenticationstate/License/activate", new { ipAddress = ip, code });

    private async Task<int> StateInProduction(int id) =>
        (await Data(await _client.GetAsync($"{Api}/basestation/{id}"))).GetProperty("stateInProduction").GetInt32();

    private HttpClient DeviceClient(string ip) => Tests.StandIn.DeviceClient(ip, _devicePort);

    private Task<JsonElement> DeviceGet(string ip, string path) => Tests.StandIn.DeviceGet(ip, _devicePort, path);

    private Task DevicePut(string ip, string path, object body) => Tests.StandIn.DevicePut(ip, _devicePort, path, body);

    /// <summary>
    /// Byte search for the UTF-8 form of `text`, used to look inside the database files without
    /// parsing them.
    /// </summary>
    private static bool Contains(byte[] bytes, string text) => bytes.AsSpan().IndexOf(Encoding.UTF8.GetBytes(text)) >= 0;

    /// <summary>
    /// The condition is checked before the deadline, so a condition that is already true returns at
    /// once. Otherwise it is polled about every 100 ms; once the 15 s limit has passed, the next
    /// false result fails the test.
    /// </summary>
    private static async Task Until(Func<Task<bool>> condition)
    {
        var deadline = DateTime.UtcNow + Wait;
        while (!await condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "condition not met in time");
            await Task.Delay(100);
        }
    }
}
