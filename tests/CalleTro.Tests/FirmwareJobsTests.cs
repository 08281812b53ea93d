using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs F1–F4 of the device module (firmware upload and list, base-station update, firmware
/// mismatch, SMO build), through the program as its start joins it, against the base-station stand-in.
/// </summary>
[Collection(HostCollection.Name)]
public class FirmwareJobsTests(HostFixture host, FirmwareJobsTests.Device device) : IClassFixture<FirmwareJobsTests.Device>
{
    private const string Api = "api/devicemodule";
    /// <summary>
    /// Sent with every claim, and used by DeviceClient to authenticate when the F4 test writes to
    /// the device directly.
    /// </summary>
    private const string Password = "Stand1n!pass";
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    private readonly HttpClient _client = host.Client;
    /// <summary>
    /// Comes from the host's own service provider, so the F3 cases change what the running program
    /// reads, and each case restores the old value.
    /// </summary>
    private readonly IConfiguration _configuration = host.Factory.Services.GetRequiredService<IConfiguration>();

    /// <summary>One stand-in for the tests of this class, started on first use.</summary>
    public sealed class Device : IAsyncLifetime
    {
        public const string Ip = "127.0.0.10";
        /// <summary>
        /// Holds the start task rather than its result, so every later call awaits the same start
        /// instead of starting a second StandIn.
        /// </summary>
        private Task<StandIn>? _standIn;

        /// <summary>
        /// The port counts only on the first call; later calls return the existing task.
        /// </summary>
        public Task<StandIn> Get(int port) => _standIn ??= StandIn.Start(Ip, port);

        public Task InitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// Disposes the StandIn only if Get was ever called.
        /// </summary>
        public async Task DisposeAsync()
        {
            if (_standIn != null)
                await (await _standIn).DisposeAsync();
        }
    }

    [Fact]
    public async Task F1_upload_lists_the_file_and_the_same_name_again_returns_its_id()
    {
        // A unique name with the accepted extension, so this upload cannot match a file left by an
        // earlier run.
        var name = $"fw-{Guid.NewGuid():N}.evlebex";

        var id = await Upload(name);

        // Uploading the same name again is expected to return the existing id rather than create a
        // new entry.
        Assert.Equal(id, await Upload(name));
        var list = await Data(await _client.GetAsync($"{Api}/firmware"));
        Assert.Contains(list.EnumerateArray(), f => f.GetProperty("id").GetInt32() == id && f.GetProperty("filename").GetString() == name);
        // The file must also exist on disk under the host's data folder, in its Firmware
        // subfolder.
        Assert.True(File.Exists(Path.Combine(host.DataFolder, "Fenlanix CalleTro", "Firmware", name)));
    }

    [Theory]
    [InlineData("fw.bin")]
    [InlineData("fw")]
    public async Task F1_an_upload_without_the_configured_extension_is_refused(string name)
    {
        using var form = new MultipartFormDataContent();
        // "fw.bin" has the wrong extension and "fw" has none; both cases expect 400 with the
        // extension message.
        form.Add(new ByteArrayContent([1, 2, 3]), "File", name);

        var response = await _client.PostAsync($"{Api}/firmware", form);

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("api_error_firmware_extension_is_not_valid", await Message(response));
    }

    [Fact]
    public async Task F2_a_base_station_update_reports_progress_on_the_hub_and_its_state_is_cleared()
    {
        await Claim();
        var fileId = await Upload($"fw-{Guid.NewGuid():N}.evlebex");
        var production = (await Data(await _client.PostAsJsonAsync("api/productionmodule/StageProduction", new { name = $"fw-{Guid.NewGuid():N}", icon = "mic" }))).GetProperty("id").GetInt32();
        var id = (await Data(await _client.PostAsJsonAsync($"{Api}/basestation/{production}/devices", new { ipAddress = Device.Ip }))).GetInt32();
        // The finally block removes the base station so the shared device is not left attached to
        // this production.
        try
        {
            await using var hub = await host.ConnectHub("/api/sscv2Hub");
            // Subscribed before the update request; it completes on a Success event seen after at
            // least one Updating event.
            var updates = Updates(hub, id, Succeeded);

            Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/firmware/update/{id}", new { firmwareFileId = fileId }))).GetBoolean());

            var seen = await updates.WaitAsync(Wait);
            // At least one Updating event must carry a progress value strictly between 0 and 100.
            Assert.Contains(seen, e => State(e) == 1 && e.GetProperty("progress").GetInt32() is > 0 and < 100);
            var info = await Data(await _client.GetAsync($"{Api}/firmware/update/info/{id}"));
            Assert.Equal(0, info.GetProperty("state").GetInt32());
            Assert.Equal("Success", info.GetProperty("lastStatus").GetString());
            // After clearState, lastStatus falls from Success back to None.
            Assert.True((await Data(await _client.PutAsync($"{Api}/firmware/clearState/{id}", null))).GetBoolean());
            Assert.Equal("None", (await Data(await _client.GetAsync($"{Api}/firmware/update/info/{id}"))).GetProperty("lastStatus").GetString());

            // An unknown file id gives the file-not-found message, and an unknown base-station id
            // gives 404.
            var noFile = await _client.PutAsJsonAsync($"{Api}/firmware/update/{id}", new { firmwareFileId = 999999 });
            Assert.Equal("api_error_firmware_file_was_not_found", await Message(noFile));
            Assert.Equal(HttpStatusCode.NotFound, (await _client.PutAsJsonAsync($"{Api}/firmware/update/999999", new { firmwareFileId = fileId })).StatusCode);
        }
        finally
        {
            await _client.DeleteAsync($"{Api}/basestation/{id}");
        }
    }

    [Theory]
    [InlineData("1.0", "NoMismatch", false)]
    [InlineData("1.5", "UpdateBaseStation", true)]
    [InlineData("2.0", "UpdateBaseStation", true)]
    [InlineData("0.9", "UpdateCalleTro", true)]
    public async Task F3_the_mismatch_check_compares_the_device_schema_with_the_compatible_one(string schema, string message, bool mismatch)
    {
        await Claim();
        // The configured schema is kept and put back in the finally block. The device reports
        // interface version 1.0, so schema 1.0 gives NoMismatch, 1.5 or 2.0 give
        // UpdateBaseStation, and 0.9 gives UpdateCalleTro.
        var configured = _configuration["CompatibleFirmwareSettings:Schema"];
        _configuration["CompatibleFirmwareSettings:Schema"] = schema;
        try
        {
            var response = await _client.GetAsync($"{Api}/authenticationstate/FirmwareMismatch/{Device.Ip}");

            var data = await Data(response);
            Assert.Equal(message, await Message(response));
            Assert.Equal(mismatch, data.GetProperty("isMismatch").GetBoolean());
            // These device-reported values are the same in every case; only the schema compared
            // against them changes.
            Assert.Equal("1.0", data.GetProperty("baseStationInterfaceVersion").GetString());
            Assert.Equal("1.0.0", data.GetProperty("currentFirmwareVersion").GetString());
        }
        finally
        {
            _configuration["CompatibleFirmwareSettings:Schema"] = configured;
        }
    }

    [Fact]
    public async Task F3_a_mismatch_update_reports_on_its_own_connection_and_is_stopped()
    {
        await Claim();
        var fileId = await Upload($"fw-{Guid.NewGuid():N}.evlebex");
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        // The test expects the events of a mismatch update with baseStationId -1, because the
        // device is addressed by IP rather than as a base station of a production.
        var updates = Updates(hub, -1, Succeeded);
        // A second collector on the same hub waits for ConnectionLost after an Updating event,
        // which is how the stop is seen.
        var stopped = Updates(hub, -1, e => e.GetProperty("lastStatus").GetString() == "ConnectionLost");

        var start = await _client.PutAsJsonAsync($"{Api}/firmwaremismatch/start/{Device.Ip}", new { firmwareFileId = fileId });

        Assert.True((await Data(start)).GetBoolean());
        await updates.WaitAsync(Wait);
        Assert.True((await Data(await _client.PutAsync($"{Api}/firmwaremismatch/stop/{Device.Ip}", null))).GetBoolean());
        await stopped.WaitAsync(Wait);
        var noFile = await _client.PutAsJsonAsync($"{Api}/firmwaremismatch/start/{Device.Ip}", new { firmwareFileId = 999999 });
        Assert.Equal("api_error_firmware_file_was_not_found", await Message(noFile));
    }

    [Theory]
    [InlineData("v0.8.3", true)]
    [InlineData("0.8.0", true)]
    [InlineData("1.0.0", false)]
    public async Task F4_the_smo_build_check_knows_the_smo_version(string deviceVersion, bool smo)
    {
        await Claim();
        // DeviceClient authenticates to the StandIn with the claim password and sets its reported
        // version directly.
        using var standIn = StandIn.DeviceClient(Device.Ip, host.DevicePort, Password);
        (await standIn.PutAsJsonAsync("/api/firmware/update/state", new { deviceVersion })).EnsureSuccessStatusCode();
        try
        {
            var response = await _client.GetAsync($"{Api}/smobuild/checkbuild/{Device.Ip}");

            // "v0.8.3" and "0.8.0" are expected to count as SMO builds and "1.0.0" not; the
            // message is FirmwareUpdateRequired in every case.
            Assert.Equal(smo, (await Data(response)).GetBoolean());
            Assert.Equal("FirmwareUpdateRequired", await Message(response));
        }
        finally
        {
            // Puts the version back to 1.0.0, which the F3 cases expect as currentFirmwareVersion.
            await standIn.PutAsJsonAsync("/api/firmware/update/state", new { deviceVersion = "1.0.0" });
        }
    }

    [Fact]
    public async Task F4_the_smo_build_update_installs_the_default_file_and_reports_progress()
    {
        await Claim();
        // The default file is looked for next to the entry assembly, named from the FolderSettings
        // file name plus its extension.
        var file = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()!.Location)!,
            _configuration["FolderSettings:SmoUpdateFirmwareFileName"] + _configuration["FolderSettings:Extension"]);
        // Before the file exists, the update is refused with 400 and file-not-found.
        var missing = await _client.PutAsync($"{Api}/smobuild/startupdate/{Device.Ip}", null);
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        Assert.Equal("api_error_firmware_file_was_not_found", await Message(missing));

        // Written only for this test and deleted in finally, so the not-found case above keeps
        // holding on later runs.
        await File.WriteAllBytesAsync(file, [1, 2, 3, 4]);
        try
        {
            Assert.True((await Data(await _client.PutAsync($"{Api}/smobuild/startupdate/{Device.Ip}", null))).GetBoolean());

            var messages = new List<string?>();
            var until = DateTime.UtcNow + Wait;
            // Polls every 100 ms and records each message until the last one is
            // FirmwareUpdateIdleState or 20 seconds pass; the assertions then need InProgress
            // seen, Idle last and progress 100.
            while (messages.LastOrDefault() != "FirmwareUpdateIdleState" && DateTime.UtcNow < until)
            {
                await Task.Delay(100);
                messages.Add(await Message(await _client.GetAsync($"{Api}/smobuild/updateprogress/{Device.Ip}")));
            }

            Assert.Contains("FirmwareUpdateInProgress", messages);
            Assert.Equal("FirmwareUpdateIdleState", messages.Last());
            Assert.Equal(100, (await Data(await _client.GetAsync($"{Api}/smobuild/updateprogress/{Device.Ip}"))).GetInt32());
        }
        finally
        {
            File.Delete(file);
        }
    }

    /// <summary>Starts the stand-in at the program's device port and claims it (sets the control password).</summary>
    private async Task Claim()
    {
        await device.Get(host.DevicePort);
        var claim = await _client.PostAsJsonAsync($"{Api}/authenticationstate/claim", new { ipAddress = Device.Ip, password = Password });
        // Each call claims again and expects DeviceClaimed every time.
        Assert.Equal("DeviceClaimed", await Message(claim));
    }

    private async Task<int> Upload(string name)
    {
        using var form = new MultipartFormDataContent();
        // The 16 bytes of a new GUID make each uploaded file's content differ.
        form.Add(new ByteArrayContent(Guid.NewGuid().ToByteArray()), "File", name);
        var response = await _client.PostAsync($"{Api}/firmware", form);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        return (await Data(response)).GetInt32();
    }

    /// <summary>
    /// The FirmwareUpdateStateChanged events of one base station, up to the first that matches
    /// after an Updating.
    /// </summary>
    private static Task<JsonElement[]> Updates(HubConnection hub, int baseStationId, Func<JsonElement, bool> last)
    {
        var seen = new List<JsonElement>();
        // Continuations run asynchronously, so the awaiting test does not resume inside the hub
        // handler while it holds the lock.
        var done = new TaskCompletionSource<JsonElement[]>(TaskCreationOptions.RunContinuationsAsynchronously);
        hub.On<JsonElement>("FirmwareUpdateStateChanged", e =>
        {
            // Events for other base stations are ignored, so concurrent tests on the same hub do
            // not interfere.
            if (e.GetProperty("baseStationId").GetInt32() != baseStationId)
                return;
            // The lock keeps the list consistent if handler calls overlap.
            lock (seen)
            {
                // Cloned so the element stays readable after the handler returns.
                seen.Add(e.Clone());
                // Needing an earlier Updating event keeps a closing event that arrives before any
                // progress from completing the task.
                if (last(e) && seen.Exists(s => State(s) == 1))
                    done.TrySetResult(seen.ToArray());
            }
        });
        return done.Task;
    }

    private static bool Succeeded(JsonElement e) => State(e) == 0 && e.GetProperty("lastStatus").GetString() == "Success";

    /// <summary>
    /// A missing-number state becomes null, so it never equals 0 or 1 in the checks above.
    /// </summary>
    private static int? State(JsonElement e) => e.GetProperty("state").ValueKind == JsonValueKind.Number ? e.GetProperty("state").GetInt32() : null;

}
