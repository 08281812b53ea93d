using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;
using CalleTro.Matching.Shared.Events;
using MassTransit;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs M1–M6 of matching (005) against base-station stand-ins. One matching run (the fixture)
/// serves M1, M3, M6 and the push, pull, skip and serial-mismatch rules.
/// </summary>
[Collection(HostCollection.Name)]
public class MatchingJobsTests(HostFixture host, MatchingJobsTests.MatchingRun run) : IClassFixture<MatchingJobsTests.MatchingRun>
{
    private const string Api = "api/devicemodule/MatchProduction";
    private const string Password = "Matching#2024x";
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);
    private readonly HttpClient _client = host.Client;

    [Fact]
    public async Task M4_matching_is_enabled()
    {
        Assert.True((await Data(await _client.GetAsync($"{Api}/isenabled"))).GetBoolean());
    }

    [Fact]
    public void M1_starts_one_process_per_device_of_the_production()
    {
        Assert.Equal(run.Devices.Values.Order(), run.Processes.Keys.Order());
        Assert.Equal(4, run.Processes.Values.Distinct().Count());
    }

    [Fact]
    public async Task M3_reports_the_state_of_each_process_and_a_serial_mismatch_fails_with_its_message()
    {
        var states = await Status(run.Processes.Values);

        Assert.Equal(("Failed", "api_error_matching_serial_number_not_matched"), states[run.Process("serial")]);
        Assert.Equal("SyncFailed", await DeviceState(run.Devices["serial"]));
    }

    [Fact]
    public void M6_state_changes_and_the_config_mismatch_reach_the_sscv2_hub()
    {
        var push = run.Process("push");
        Assert.Equal(["HardwareValidation", "AudioInterruptionDetection", "AudioInterruptionDetected"],
            run.StateChanges.Where(e => e.Process == push).Select(e => e.Status).Take(3));
        Assert.Contains(run.StateChanges, e => e.Process == run.Process("serial") && e.Status == "Failed"
                                               && e.ErrorCode == "api_error_matching_hardware_validation_failed");
        var mismatch = Assert.Single(run.Mismatches, m => m.GetProperty("processId").GetGuid() == push);
        Assert.Contains(mismatch.GetProperty("results").EnumerateArray(), r => r.GetProperty("errorKey").GetString() == "api_error_matching_rf_channel_settings_changed");
    }

    [Fact]
    public async Task M2_push_writes_the_production_configuration_to_the_device()
    {
        await Action("push", 0);

        await WaitForState(run.Process("push"), "Matched");
        var channel = JsonDocument.Parse(await run.StandIn("push").GetStringAsync("/api/rf/channels/0")).RootElement;
        Assert.Equal(550000, channel.GetProperty("frequency").GetInt32());
    }

    [Fact]
    public async Task M2_pull_takes_the_device_configuration_into_the_production()
    {
        await Action("pull", 1);

        await WaitForState(run.Process("pull"), "Matched");
        var baseStation = await Data(await _client.GetAsync($"api/devicemodule/basestation/{run.Devices["pull"]}"));
        Assert.Contains(baseStation.GetProperty("mobileTerminals").EnumerateArray(), mt => mt.GetProperty("name").GetString() == "Renamed on the device");
    }

    [Fact]
    public async Task M2_skip_leaves_the_device_sync_failed()
    {
        await Action("skip", 2);

        await WaitForState(run.Process("skip"), "Skipped");
        Assert.Equal("SyncFailed", await DeviceState(run.Devices["skip"]));
    }

    [Fact]
    public async Task M5_skipdevice_then_a_finished_match_in_a_running_production_publishes_DeviceMatchingCompleted()
    {
        await using var standIn = await StandIn.Start("127.0.11.5", host.DevicePort);
        var production = await CreateProduction(_client);
        var device = await AddDevice(_client, production, standIn.Ip);
        await _client.PutAsync($"api/productionmodule/StageProduction/{production}/Online", null);
        var completed = new TaskCompletionSource<DeviceMatchingCompleted>(TaskCreationOptions.RunContinuationsAsynchronously);
        var observer = host.Factory.Services.GetRequiredService<IBus>().ConnectReceiveEndpoint($"matching-tests-{Guid.NewGuid():N}",
            e => e.Handler<DeviceMatchingCompleted>(c =>
            {
                if (c.Message.DeviceId == device)
                {
                    completed.TrySetResult(c.Message);
                }

                return Task.CompletedTask;
            }));
        await observer.Ready;
        await using var deviceHub = await host.ConnectHub("/api/deviceApiHub");
        var reconnected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        Assert.True((await Data(await _client.PutAsync($"{Api}/skipdevice/{device}", null))).GetBoolean());
        Assert.Equal("SyncFailed", await DeviceState(device));

        var matching = false;
        deviceHub.On<JsonElement>("DevicePropertyChanged", e =>
        {
            if (matching && e.GetProperty("id").GetInt32() == device && e.GetProperty("stateInProduction").GetInt32() == 2)
            {
                reconnected.TrySetResult();
            }
        });
        matching = true;
        var started = await Data(await _client.PutAsJsonAsync($"{Api}/{production}", new[] { device }));
        var message = await completed.Task.WaitAsync(Wait);

        Assert.Equal((production, standIn.Ip), (message.ProductionId, message.IpAddress));
        await reconnected.Task.WaitAsync(TimeSpan.FromSeconds(20));
        Assert.Equal(("Matched", ""), (await Status([started[0].GetProperty("processId").GetGuid()])).Values.Single());
        await observer.StopAsync();
    }

    private async Task Action(string device, int actionType)
    {
        var body = new { deviceId = run.Devices[device], processUid = run.Process(device), productionId = run.Production, actionType };
        Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/action", body))).GetBoolean());
    }

    private async Task<Dictionary<Guid, (string Status, string Message)>> Status(IEnumerable<Guid> processes)
    {
        var data = await Data(await _client.PostAsJsonAsync($"{Api}/status", processes));
        return data.EnumerateArray().ToDictionary(s => s.GetProperty("processUid").GetGuid(),
            s => (s.GetProperty("status").GetString()!, s.GetProperty("message").GetString()!));
    }

    private async Task WaitForState(Guid process, string state)
    {
        using var timeout = new CancellationTokenSource(Wait);
        while ((await Status([process]))[process].Status != state)
        {
            await Task.Delay(250, timeout.Token);
        }
    }

    private async Task<string> DeviceState(int device)
    {
        var baseStation = await Data(await _client.GetAsync($"api/devicemodule/basestation/{device}"));
        return ((CalleTro.BuildingBlocks.Contracts.Enums.DeviceStateInProduction)baseStation.GetProperty("stateInProduction").GetInt32()).ToString();
    }

    private static async Task<int> CreateProduction(HttpClient client) =>
        (await Data(await client.PostAsJsonAsync("api/productionmodule/StageProduction",
            new { name = $"matching {Guid.NewGuid():N}", icon = "mic" }))).GetProperty("id").GetInt32();

    private static async Task<int> AddDevice(HttpClient client, int production, string ip)
    {
        await Data(await client.PostAsJsonAsync("api/devicemodule/authenticationstate/claim", new { ipAddress = ip, password = Password }));
        return (await Data(await client.PostAsJsonAsync($"api/devicemodule/basestation/{production}/devices",
            new { ipAddress = ip, enablePullStrategy = true }))).GetInt32();
    }

    /// <summary>
    /// A production with four stand-ins, taken offline (its device connections closed), each device
    /// then changed behind the production's back, and matched: the one to push, to pull and to skip
    /// wait with a detected mismatch, the one whose serial changed fails validation.
    /// </summary>
    public sealed class MatchingRun : IAsyncLifetime
    {
        private static readonly string[] Roles = ["push", "pull", "skip", "serial"];
        private readonly HostFixture _host;
        private readonly Dictionary<string, StandIn> _standIns = new();
        private HubConnection? _hub;

        public MatchingRun(HostFixture host) => _host = host;

        public int Production { get; private set; }
        public Dictionary<string, int> Devices { get; } = new();
        public Dictionary<int, Guid> Processes { get; } = new();
        public ConcurrentQueue<(Guid Process, string Status, string ErrorCode)> StateChanges { get; } = new();
        public ConcurrentQueue<JsonElement> Mismatches { get; } = new();

        public Guid Process(string role) => Processes[Devices[role]];

        public HttpClient StandIn(string role) => Tests.StandIn.DeviceClient(_standIns[role].Ip, _host.DevicePort, Password);

        public async Task InitializeAsync()
        {
            var client = _host.Client;
            var started = await Task.WhenAll(Roles.Select((role, i) => Tests.StandIn.Start($"127.0.11.{i + 1}", _host.DevicePort)));
            for (var i = 0; i < Roles.Length; i++)
            {
                _standIns[Roles[i]] = started[i];
            }

            Production = await CreateProduction(client);
            foreach (var role in Roles)
            {
                Devices[role] = await AddDevice(client, Production, _standIns[role].Ip);
            }

            await using (var deviceHub = await _host.ConnectHub("/api/deviceApiHub"))
            {
                var closed = Devices.Values.ToDictionary(d => d, _ => new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));
                deviceHub.On<JsonElement>("DevicePropertyChanged", e =>
                {
                    if (closed.TryGetValue(e.GetProperty("id").GetInt32(), out var done) && e.GetProperty("stateInProduction").GetInt32() == 1)
                    {
                        done.TrySetResult();
                    }
                });
                await Data(await client.PutAsync($"api/productionmodule/StageProduction/{Production}/Offline", null));
                await Task.WhenAll(closed.Values.Select(c => c.Task)).WaitAsync(TimeSpan.FromSeconds(20));
            }

            await Change("push", "/api/rf/channels/0", new { frequency = 570000 });
            await Change("skip", "/api/rf/channels/0", new { frequency = 570000 });
            await Change("pull", "/api/mts/paired/all/1001", new { name = "Renamed on the device" });
            await Change("serial", "/api/device/identity", new { serial = "REPLACED01" });

            _hub = await _host.ConnectHub("/api/sscv2Hub");
            _hub.On<JsonElement>("MatchingStateChanged", e => StateChanges.Enqueue((e.GetProperty("processId").GetGuid(),
                e.GetProperty("status").GetString()!, e.GetProperty("errorCode").GetString()!)));
            _hub.On<JsonElement>("MatchingConfigMismatch", e => Mismatches.Enqueue(e.Clone()));

            var processes = await Data(await client.PutAsJsonAsync($"{Api}/{Production}", Array.Empty<int>()));
            foreach (var process in processes.EnumerateArray())
            {
                Processes[process.GetProperty("deviceId").GetInt32()] = process.GetProperty("processId").GetGuid();
            }

            // Detection takes its time (the activity waits 25 s before it reads the device).
            using var timeout = new CancellationTokenSource(Wait);
            while (!Roles.All(role => StateChanges.Any(e => e.Process == Process(role) && e.Status is "AudioInterruptionDetected" or "Failed")))
            {
                await Task.Delay(250, timeout.Token);
            }
        }

        private async Task Change(string role, string path, object body)
        {
            using var client = StandIn(role);
            (await client.PutAsJsonAsync(path, body)).EnsureSuccessStatusCode();
        }

        public async Task DisposeAsync()
        {
            if (_hub != null)
            {
                await _hub.DisposeAsync();
            }

            foreach (var standIn in _standIns.Values)
            {
                await standIn.DisposeAsync();
            }
        }
    }
}
