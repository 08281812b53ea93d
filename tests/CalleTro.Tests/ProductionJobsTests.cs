using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Contracts.BaseStation;
using CalleTro.Contracts.MobileTerminals;
using CalleTro.Contracts.Production;
using MassTransit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs P1–P14 of the production module, through the program as its start joins it.
/// </summary>
[Collection(HostCollection.Name)]
public class ProductionJobsTests(HostFixture host)
{
    /// <summary>
    /// Base route shared by every production request; the route templates checked in the swagger
    /// test sit under it.
    /// </summary>
    private const string Api = "api/productionmodule/StageProduction";
    /// <summary>
    /// Single time limit for both awaited hub events and polled conditions, so a test that never
    /// sees its outcome fails after 10 s instead of hanging.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// One client for the whole class, taken from the fixture, so all tests talk to the same
    /// running host and see each other's productions.
    /// </summary>
    private readonly HttpClient _client = host.Client;
    private readonly int _devicePort = host.DevicePort;

    [Fact]
    public async Task P3_create_announces_ProductionCreated_and_refuses_a_taken_name()
    {
        await using var hub = await host.ConnectHub("/api/productionHub");
        var name = NewName();
        // The listener is registered before the create request, so the event cannot arrive before
        // anything waits for it; the filter on the name ignores events from other tests.
        var created = Listen(hub, "ProductionCreated", e => e.GetProperty("name").GetString() == name);

        var production = await Create(name);

        Assert.Equal("mic", production.GetProperty("icon").GetString());
        Assert.Equal(production.GetProperty("id").GetInt32(), (await created.WaitAsync(Wait)).GetProperty("id").GetInt32());
        // Posting the same name again must be refused with the message key, not a second
        // production.
        var again = await _client.PostAsJsonAsync(Api, new { name, icon = "mic" });
        Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
        Assert.Equal("api_error_production_name_already_exists", await Message(again));
    }

    [Fact]
    public async Task P3_an_empty_name_gets_the_first_free_default_name()
    {
        // An empty and a null name both fall back to a default. The first may be plain "Untitled"
        // or numbered, depending on what earlier tests left in the store. The second is always
        // numbered because the first has taken a name.
        var first = (await Create("")).GetProperty("name").GetString()!;
        var second = (await Create(null)).GetProperty("name").GetString()!;

        Assert.Matches(@"^Untitled( \(\d+\))?$", first);
        Assert.Matches(@"^Untitled \(\d+\)$", second);
        Assert.NotEqual(first, second);
    }

    [Fact]
    public async Task P1_P2_list_and_read()
    {
        var id = Id(await Create(NewName()));

        var list = await Data(await _client.GetAsync(Api));
        Assert.Contains(list.EnumerateArray(), p => p.GetProperty("id").GetInt32() == id);
        Assert.Equal(id, Id(await Data(await _client.GetAsync($"{Api}/{id}"))));
        // 99999 is used throughout as an id no test creates, to reach the not-found branches.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"{Api}/99999")).StatusCode);
    }

    [Fact]
    public async Task P4_rename_announces_the_change_changes_the_icon_alone_and_refuses_an_empty_or_taken_name()
    {
        await using var hub = await host.ConnectHub("/api/productionHub");
        var id = Id(await Create(NewName()));
        var newName = NewName();
        var changed = Listen(hub, "ProductionStateChanged", e => e.GetProperty("name").GetString() == newName);

        var renamed = await Data(await _client.PutAsJsonAsync($"{Api}/{id}", new { name = newName, icon = "guitar" }));

        Assert.Equal("guitar", renamed.GetProperty("icon").GetString());
        Assert.Equal(id, Id(await changed.WaitAsync(Wait)));
        // A second update that keeps the name and changes only the icon must succeed, so the
        // taken-name check must not count the production's own name.
        var iconOnly = await Data(await _client.PutAsJsonAsync($"{Api}/{id}", new { name = newName, icon = "sun" }));
        Assert.Equal("sun", iconOnly.GetProperty("icon").GetString());
        var other = await Create(NewName());
        var taken = await _client.PutAsJsonAsync($"{Api}/{Id(other)}", new { name = newName, icon = "sun" });
        Assert.Equal(HttpStatusCode.BadRequest, taken.StatusCode);
        Assert.Equal("api_error_production_name_already_exists", await Message(taken));
        var empty = await _client.PutAsJsonAsync($"{Api}/{id}", new { name = "", icon = "guitar" });
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Equal("api_error_production_name_cannot_be_null_or_empty", await Message(empty));
        Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsJsonAsync($"{Api}/99999", new { name = NewName() })).StatusCode);
    }

    [Fact]
    public async Task P5_Online_sets_others_Offline_and_a_bad_state_is_refused()
    {
        await using var hub = await host.ConnectHub("/api/productionHub");
        var first = Id(await Create(NewName()));
        var second = Id(await Create(NewName()));
        // Waits for the first production to reach state 2, so the second Online request cannot
        // race the first.
        var online = Listen(hub, "ProductionStateChanged", e => Id(e) == first && State(e) == 2);

        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{first}/Online", null)).StatusCode);
        await online.WaitAsync(Wait);
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{second}/Online", null)).StatusCode);

        // After the second production goes Online the first reads 1. By the Offline event below, 1
        // is Offline and 2 is Online: at most one production is Online.
        Assert.Equal(1, State(await Get(first)));
        Assert.Equal(2, State(await Get(second)));
        var offline = Listen(hub, "ProductionStateChanged", e => Id(e) == second && State(e) == 1);
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{second}/Offline", null)).StatusCode);
        await offline.WaitAsync(Wait);
        // A state name outside the enum is a bad request, while an unknown id with a valid state
        // is not found.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PutAsync($"{Api}/{second}/Flying", null)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsync($"{Api}/99999/Online", null)).StatusCode);
    }

    [Fact]
    public async Task P5_P11_Online_opens_the_device_connection_Offline_closes_it_and_solo_control_marks_the_device()
    {
        await using var device = await StandIn.Start("127.0.0.71", _devicePort);
        var production = Id(await Create(NewName()));
        using var deviceClient = DeviceClient(device.Ip);
        // Claiming the fresh device must report the initial-user state before it can be added to
        // the production.
        Assert.Equal("InitialUserActive", await Message(await _client.PostAsJsonAsync("api/devicemodule/authenticationstate/claim", new { ipAddress = device.Ip })));
        var id = (await Data(await _client.PostAsJsonAsync($"api/devicemodule/basestation/{production}/devices", new { ipAddress = device.Ip }))).GetInt32();
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{production}/Online", null)).StatusCode);

        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{production}/Offline", null)).StatusCode);
        // The device record's state changes in the background, so it is polled rather than read
        // once.
        await Until(async () => (await BaseStation(id)).GetProperty("stateInProduction").GetInt32() == (int)DeviceStateInProduction.Offline);
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{production}/Online", null)).StatusCode);
        await Until(async () => (await BaseStation(id)).GetProperty("stateInProduction").GetInt32() == (int)DeviceStateInProduction.Online);
        // A rename made on the device itself shows up in the host's record only while the
        // connection opened by Online is live, which is what this step proves.
        Assert.True((await deviceClient.PutAsJsonAsync("/api/device/site", new { deviceName = "Renamed on the device" })).IsSuccessStatusCode);
        await Until(async () => (await BaseStation(id)).GetProperty("deviceName").GetString() == "Renamed on the device");

        Assert.True((await Data(await _client.PutAsync($"{Api}/{production}/SetSoloControl", null))).GetBoolean());
        // Setting solo control writes a usage mark onto the device, and unsetting clears it to the
        // empty string.
        Assert.NotEqual("", await UsedBy(deviceClient));
        Assert.True((await Data(await _client.PutAsync($"{Api}/{production}/UnsetSoloControl", null))).GetBoolean());
        Assert.Equal("", await UsedBy(deviceClient));
    }

    [Fact]
    public async Task P6_delete_announces_ProductionDeleted()
    {
        await using var hub = await host.ConnectHub("/api/productionHub");
        var id = Id(await Create(NewName()));
        var deleted = Listen(hub, "ProductionDeleted", e => e.GetProperty("productionId").GetInt32() == id);

        Assert.Equal(HttpStatusCode.OK, (await _client.DeleteAsync($"{Api}/{id}")).StatusCode);

        await deleted.WaitAsync(Wait);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"{Api}/{id}")).StatusCode);
        // A second delete of the same id is not found, so delete is not idempotent at the HTTP
        // level.
        Assert.Equal(HttpStatusCode.NotFound, (await _client.DeleteAsync($"{Api}/{id}")).StatusCode);
    }

    [Fact]
    public async Task P7_duplicate_takes_the_next_free_name_and_keeps_solo_control()
    {
        var name = NewName();
        var id = Id(await Create(name));
        // Solo control is set before duplicating so the copy can be checked to carry it over.
        await _client.PutAsync($"{Api}/{id}/SetSoloControl", null);

        var first = await _client.PostAsync($"{Api}/{id}", null);
        var second = await _client.PostAsync($"{Api}/{id}", null);

        Assert.Equal(HttpStatusCode.Created, first.StatusCode);
        var copy = await Data(first);
        // Copies take the source name plus the first free counter: " (1)", then " (2)" for the
        // next copy of the same source.
        Assert.Equal($"{name} (1)", copy.GetProperty("name").GetString());
        Assert.True((await Data(await _client.GetAsync($"{Api}/{Id(copy)}/GetSoloControl"))).GetBoolean());
        Assert.Equal($"{name} (2)", (await Data(second)).GetProperty("name").GetString());
        // Duplicating an unknown id is a bad request rather than not found.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PostAsync($"{Api}/99999", null)).StatusCode);
    }

    [Fact]
    public async Task P8_restore_from_an_archive_takes_it_out_of_the_archive()
    {
        var taken = NewName();
        await Create(taken);
        // The device list is serialised on its own, so the archive holds JSON text inside JSON
        // text inside the file's JSON wrapper.
        var devices = JsonSerializer.Serialize(new[] { new { DeviceId = 7, DeviceModel = "BaseStation", SortedMobileTerminals = new[] { new { SortingIndex = 0, MobileTerminalId = 3 } } } });
        // A random six-digit id keeps archive files from different runs and tests apart in the
        // shared folder.
        var archiveId = Random.Shared.Next(100000, 999999);
        var archive = WriteArchive(archiveId, taken, JsonSerializer.Serialize(new { Name = taken, Icon = "drum", Devices = devices }));

        var response = await _client.PostAsync($"{Api}/restore/{archiveId}", null);

        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        var restored = await Data(response);
        // The archived name is already taken, so the restore gets " (1)" in the same way as a
        // duplicate.
        Assert.Equal($"{taken} (1)", restored.GetProperty("name").GetString());
        Assert.Equal(7, restored.GetProperty("devices")[0].GetProperty("deviceId").GetInt32());
        // A successful restore removes the archive file, so a second restore of the same id
        // reports the archive as not found.
        Assert.False(File.Exists(archive));
        var again = await _client.PostAsync($"{Api}/restore/{archiveId}", null);
        Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
        Assert.Equal("api_error_archive_was_not_found", await Message(again));
    }

    [Fact]
    public async Task P8_an_unreadable_archive_is_not_restored_and_stays()
    {
        var archiveId = Random.Shared.Next(100000, 999999);
        // The content is not valid JSON, so the restore fails. The file must survive the failure
        // so nothing is lost.
        var archive = WriteArchive(archiveId, "broken", "{ not json");

        var response = await _client.PostAsync($"{Api}/restore/{archiveId}", null);

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("Could not restore production", await Message(response));
        Assert.True(File.Exists(archive));
    }

    [Fact]
    public async Task P9_P10_mobile_terminals_go_only_to_a_base_station_of_the_production()
    {
        var id = Id(await Create(NewName()));
        // Device 11 is a base station with one terminal at index 0, and device 12 is a device of
        // another model with none.
        var sorting = new object[]
        {
            new { deviceId = 11, deviceModel = "BaseStation", sortedMobileTerminals = new[] { new { sortingIndex = 0, mobileTerminalId = 1 } } },
            new { deviceId = 12, deviceModel = "MobileSet", sortedMobileTerminals = Array.Empty<object>() },
        };

        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsJsonAsync($"{Api}/{id}/updateDeviceSorting", sorting)).StatusCode);
        var added = await Data(await _client.PutAsync($"{Api}/{id}/device/11/mobileTerminal/5", null));

        // The added terminal goes after the existing one in sorting order.
        Assert.Equal(new[] { 1, 5 }, Terminals(added, 11));
        Assert.Equal("api_error_cannot_assign_mt_to_non_bs_device", await Message(await _client.PutAsync($"{Api}/{id}/device/12/mobileTerminal/5", null)));
        // Device 13 is not in the production's sorting, so it is reported as a missing base
        // station.
        Assert.Equal("api_error_basestation_with_id_was_not_found", await Message(await _client.PutAsync($"{Api}/{id}/device/13/mobileTerminal/5", null)));
        var removed = await Data(await _client.DeleteAsync($"{Api}/{id}/device/11/mobileTerminal/1"));
        Assert.Equal(new[] { 5 }, Terminals(removed, 11));
        // Reading the production again shows the removal was stored, not only returned.
        Assert.Equal(new[] { 5 }, Terminals(await Get(id), 11));
    }

    [Fact]
    public async Task P11_solo_control_of_a_draft_production_is_set_read_and_cleared()
    {
        var id = Id(await Create(NewName()));

        Assert.False((await Data(await _client.GetAsync($"{Api}/{id}/GetSoloControl"))).GetBoolean());
        Assert.True((await Data(await _client.PutAsync($"{Api}/{id}/SetSoloControl", null))).GetBoolean());
        Assert.True((await Data(await _client.GetAsync($"{Api}/{id}/GetSoloControl"))).GetBoolean());
        Assert.True((await Data(await _client.PutAsync($"{Api}/{id}/UnsetSoloControl", null))).GetBoolean());
        Assert.False((await Data(await _client.GetAsync($"{Api}/{id}/GetSoloControl"))).GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsync($"{Api}/99999/SetSoloControl", null)).StatusCode);
    }

    [Fact]
    public async Task P12_an_Online_production_is_Offline_after_a_restart()
    {
        var id = Id(await Create(NewName()));
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{Api}/{id}/Online", null)).StatusCode);
        // Reads the store directly until it holds Online, so the restart below starts from a
        // persisted Online state.
        await Until(() => StoredState(id) == ProductionState.Online);

        // A second host over the same data stands in for a restart; the stored Online state must
        // come back as 1, Offline.
        using var restarted = new WebApplicationFactory<Program>();
        using var client = restarted.CreateClient();

        await Until(async () => State(await Data(await client.GetAsync($"{Api}/{id}"))) == 1);
    }

    [Fact]
    public async Task P13_device_and_mobile_terminal_events_update_the_production()
    {
        var id = Id(await Create(NewName()));
        // Events are published straight onto the host's bus, as the device module would send them.
        var bus = host.Factory.Services.GetRequiredService<IBus>();

        await bus.Publish(new NewDeviceAddedEvent(id, 21, "BaseStation", [1, 2, 3]));
        // Each event is consumed in the background, so every effect is polled. The terminal list
        // goes [1,2,3], then adds 4, then unpairs 1, then removes 2 and 4, leaving [3].
        await Until(async () => Terminals(await Get(id), 21).SequenceEqual([1, 2, 3]));
        await bus.Publish(new MobileTerminalAddedEvent(id, 21, 4));
        await Until(async () => Terminals(await Get(id), 21).SequenceEqual([1, 2, 3, 4]));
        await bus.Publish(new MobileTerminalUnpairedEvent(id, 21, 1));
        await Until(async () => Terminals(await Get(id), 21).SequenceEqual([2, 3, 4]));
        await bus.Publish(new ProductionRemoveMobileTerminalsEvent(id, 21, [2, 4]));
        await Until(async () => Terminals(await Get(id), 21).SequenceEqual([3]));
    }

    [Fact]
    public async Task P14_the_swagger_document_describes_the_production_api()
    {
        // Fetches the production module's own swagger document, not the default one.
        var document = await _client.GetStringAsync("swagger/v1-production/swagger.json");

        var json = JsonDocument.Parse(document).RootElement;
        // The path template with {productionState} is the route behind the Online and Offline
        // calls.
        Assert.True(json.GetProperty("paths").TryGetProperty("/api/productionmodule/StageProduction/{id}/{productionState}", out _));
        Assert.True(json.GetProperty("components").GetProperty("securitySchemes").TryGetProperty("Bearer-production", out _));
        Assert.True(json.GetProperty("security")[0].TryGetProperty("Bearer-production", out _));
    }

    private async Task<JsonElement> BaseStation(int id) => await Data(await _client.GetAsync($"api/devicemodule/basestation/{id}"));

    private HttpClient DeviceClient(string ip) => Tests.StandIn.DeviceClient(ip, _devicePort);

    /// <summary>
    /// Reads the device's usage mark, as set or cleared by solo control.
    /// </summary>
    private static async Task<string?> UsedBy(HttpClient device) =>
        (await device.GetFromJsonAsync<JsonElement>("/api/ssc/usagemark")).GetProperty("usedBy").GetString();

    /// <summary>
    /// Eight hex characters from a GUID make a name that no other test will pick.
    /// </summary>
    private static string NewName() => "Show " + Guid.NewGuid().ToString("N")[..8];

    private async Task<JsonElement> Create(string? name)
    {
        // A null name is sent as JSON null, which the default-name test relies on.
        var response = await _client.PostAsJsonAsync(Api, new { name, icon = "mic" });
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return await Data(response);
    }

    private async Task<JsonElement> Get(int id) => await Data(await _client.GetAsync($"{Api}/{id}"));

    private static int Id(JsonElement production) => production.GetProperty("id").GetInt32();

    private static int State(JsonElement production) => production.GetProperty("productionState").GetInt32();

    /// <summary>
    /// Picks the entries for one device id, flattens their terminal lists, orders them by
    /// sortingIndex and returns the terminal ids. A device that is absent yields an empty array.
    /// </summary>
    private static int[] Terminals(JsonElement production, int deviceId) => production.GetProperty("devices").EnumerateArray()
        .Where(d => d.GetProperty("deviceId").GetInt32() == deviceId).SelectMany(d => d.GetProperty("sortedMobileTerminals").EnumerateArray())
        .OrderBy(t => t.GetProperty("sortingIndex").GetInt32()).Select(t => t.GetProperty("mobileTerminalId").GetInt32()).ToArray();

    private string WriteArchive(int archiveId, string name, string content)
    {
        // Archive files go under the host's data folder, in the folder and file layout the restore
        // reads from.
        var folder = Path.Combine(host.DataFolder, "Fenlanix CalleTro", "Archive");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, $"{archiveId}.json");
        // Content is passed as a string, so it is stored as JSON text inside the wrapper; this is
        // also what lets an unreadable body be written.
        File.WriteAllText(path, JsonSerializer.Serialize(new { Id = archiveId, Name = name, Content = content }));
        return path;
    }

    private ProductionState? StoredState(int id)
    {
        // A shared connection lets the test open the store file while the running host has it open
        // too.
        using var db = new LiteDB.LiteDatabase($"Filename={Path.Combine(host.DataFolder, "Fenlanix CalleTro", "StageProductions.db")};Connection=shared");
        var stored = db.GetCollection("StageProduction").FindById(id)?["ProductionState"];
        // The store keeps the state as its name, so it is parsed back into the enum; a missing
        // document gives null.
        return stored == null ? null : Enum.Parse<ProductionState>(stored.AsString);
    }

    /// <summary>
    /// Adapts a synchronous check to the polling loop below.
    /// </summary>
    private static Task Until(Func<bool> condition) => Until(() => Task.FromResult(condition()));

    private static async Task Until(Func<Task<bool>> condition)
    {
        // Checks the condition every 50 ms, failing with an assert once the 10 s limit has passed;
        // that comes to roughly 200 checks at most.
        var deadline = DateTime.UtcNow + Wait;
        while (!await condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "condition not met in time");
            await Task.Delay(50);
        }
    }
}
