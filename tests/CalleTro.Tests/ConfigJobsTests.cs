/*
 * Configuration-job tests that share one claimed base station, kept by the `ConfigStation` class
 * fixture, plus a test that moves its own device to a new address. `ConfigStation.Id` builds the
 * station on first use: it starts a StandIn device, creates a production, claims the device with a
 * fixed password, adds it with the pull strategy and waits for its state to settle. After that,
 * every test gets the same id. Each test changes the station through the program's API, then reads
 * the device directly through `Device` and checks hub messages. Changes stay on the shared
 * station, so a test reads the current state rather than assuming a fresh device.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// The stand-in of the configuration jobs, on a loopback address of its own; the first test that needs
/// it claims it (B16) and adds it to a production of its own (B1).
/// </summary>
public sealed class ConfigStation : IAsyncLifetime
{
    /// <summary>
    /// Kept apart from the per-test addresses in `BaseStationJobsTests`, so this one device lives
    /// for the whole class.
    /// </summary>
    public const string Ip = "127.0.0.41";
    public const string Password = "Config-Jobs-1";
    /// <summary>
    /// Allows one setup at a time, so tests asking for the id together cannot start two devices on
    /// the same address.
    /// </summary>
    private readonly SemaphoreSlim _gate = new(1, 1);
    private StandIn? _device;
    /// <summary>
    /// 0 means the station has not been set up yet; `Id` sets it only after the whole setup
    /// succeeds.
    /// </summary>
    private int _id;

    /// <summary>
    /// HTTP client to the device itself, created with `Password`, so tests can read the device's
    /// state after each change.
    /// </summary>
    public HttpClient Device { get; private set; } = null!;

    public async Task<int> Id(HostFixture host)
    {
        await _gate.WaitAsync();
        try
        {
            // Later calls return the cached id without touching the device again.
            if (_id != 0)
            {
                return _id;
            }

            _device = await StandIn.Start(Ip, host.DevicePort);
            Device = StandIn.DeviceClient(Ip, host.DevicePort, Password);

            var production = await host.Client.PostAsJsonAsync("api/productionmodule/StageProduction", new { name = "Config " + Guid.NewGuid().ToString("N")[..8], icon = "mic" });
            var productionId = (await Data(production)).GetProperty("id").GetInt32();
            // The claim sets `Password` on the device, which is the same password `Device` uses.
            await Data(await host.Client.PostAsJsonAsync("api/devicemodule/authenticationstate/claim", new { ipAddress = Ip, password = Password }));
            _id = (await Data(await host.Client.PostAsJsonAsync($"api/devicemodule/basestation/{productionId}/devices",
                new { ipAddress = Ip, enablePullStrategy = true }))).GetInt32();
            // The station counts as ready only once `stateInProduction` reaches 2, and tests begin
            // only after that.
            await ConfigJobsTests.Until(async () => (await ConfigJobsTests.Station(host.Client, _id)).GetProperty("stateInProduction").GetInt32() == 2);
            return _id;
        }
        finally
        {
            // Released in `finally`, so a failed setup does not block later calls.
            _gate.Release();
        }
    }

    public Task InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// Disposed in reverse order of creation: first the device client, then the StandIn device,
    /// which is null if setup never ran.
    /// </summary>
    public async Task DisposeAsync()
    {
        Device?.Dispose();
        if (_device != null)
        {
            await _device.DisposeAsync();
        }
    }
}

/// <summary>
/// Jobs B6 and B8–B14 (configuration of a base station) through the program as its start joins it,
/// against the base-station stand-in: each change must reach the device's state, and the device's
/// events the hubs.
/// </summary>
[Collection(HostCollection.Name)]
public class ConfigJobsTests(HostFixture host, ConfigStation station) : IClassFixture<ConfigStation>
{
    private const string Api = "api/devicemodule";
    /// <summary>
    /// Shorter than in `BaseStationJobsTests` (10 s), used both for hub waits and for `Until`.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly HttpClient _client = host.Client;

    [Fact]
    public async Task B6_frequency_scan_settings_reach_the_antenna_port()
    {
        var id = await station.Id(host);

        // Port 0 gets `refLevel` -25 and port 3 gets only a sweep time. The device shows ports 0
        // and 3 under scan paths "a" and "d".
        await Data(await _client.PutAsJsonAsync($"{Api}/basestation/{id}/frequencyScan",
            new { active = true, antennaPortId = 0, antennaPortChannelId = 0, bandwidthResolution = 0, sweepTime = 1500, refLevel = -25 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/basestation/{id}/frequencyScan",
            new { active = true, antennaPortId = 3, antennaPortChannelId = 0, bandwidthResolution = 1, sweepTime = 3000 }));

        var a = await Device("rf/scan/a/0/config");
        Assert.Equal(("40kHz", 1500, -25), (a.GetProperty("rbw").GetString(), a.GetProperty("sweepTime").GetInt32(), a.GetProperty("refLevel").GetInt32()));
        Assert.Equal(3000, (await Device("rf/scan/d/0/config")).GetProperty("sweepTime").GetInt32());
        var bad = await _client.PutAsJsonAsync($"{Api}/basestation/{id}/frequencyScan",
            new { active = true, antennaPortId = 4, antennaPortChannelId = 0, bandwidthResolution = 1 });
        // Port 4 must be refused with BadRequest and "api_error_antenna_port_id_is_not_valid".
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_antenna_port_id_is_not_valid"), (bad.StatusCode, await Message(bad)));
    }

    [Fact]
    public async Task B8_pair_update_unpair_and_update_the_firmware_of_mobile_terminals()
    {
        var id = await station.Id(host);
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        // Registered before pairing, so the creation message for uid 2002 cannot be missed.
        var created = Listen(hub, "MobileTerminalsCreated", e => Uid(e.GetProperty("mobileTerminals")[0]) == 2002);

        var first = (await Data(await _client.PostAsJsonAsync($"{Api}/mobileterminal/{id}/pair", new { uid = 2001 }))).GetInt32();
        // The second pairing is sent only after the first terminal appears on the program's record
        // of the station.
        await Until(async () => Terminal(await Station(_client, id), 2001) != null);
        var second = (await Data(await _client.PostAsJsonAsync($"{Api}/mobileterminal/{id}/pair", new { uid = 2002 }))).GetInt32();

        // The id carried by the hub message must equal the id the pair call returned.
        Assert.Equal(second, (await created.WaitAsync(Wait)).GetProperty("mobileTerminals")[0].GetProperty("mobileTerminalId").GetInt32());
        Assert.Contains(Items(await Device("mts/paired/all")), m => Uid(m) == 2001);
        // 4711 is a uid that the device is expected not to offer for pairing, so the call answers
        // NotFound.
        var stranger = await _client.PostAsJsonAsync($"{Api}/mobileterminal/{id}/pair", new { uid = 4711 });
        Assert.Equal((HttpStatusCode.NotFound, "api_error_mobile_terminal_with_uid_not_found"), (stranger.StatusCode, await Message(stranger)));

        // The mic link and the IEM link may not share an index.
        var sameLink = await _client.PutAsJsonAsync($"{Api}/mobileterminal/{id}/update/{first}", new { micAudioLink = 1, iemAudioLink = 1 });
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_mic_audio_link_index_cannot_be_equal_to_iem_audio_link_index"), (sameLink.StatusCode, await Message(sameLink)));

        // `ListenMany` is used because this message carries an array of terminals, and any entry
        // named "Lead vocal" matches.
        var changed = ListenMany(hub, "MobileTerminalsChanged", e => e.GetProperty("mobileTerminals").EnumerateArray().Any(m => m.GetProperty("name").GetString() == "Lead vocal"));
        await Data(await _client.PutAsJsonAsync($"{Api}/mobileterminal/{id}/update/{first}", new { name = "Lead vocal", rfChannel = 1, headphoneVolume = -10.5 }));
        var updated = Items(await Device("mts/paired/all")).Single(m => Uid(m) == 2001);
        // On the device the channel is named `rfChannelId`, and the fractional headphone volume
        // -10.5 must come back unchanged.
        Assert.Equal(("Lead vocal", 1, -10.5), (updated.GetProperty("name").GetString(), updated.GetProperty("rfChannelId").GetInt32(), updated.GetProperty("headphoneVolume").GetDouble()));
        await changed.WaitAsync(Wait);

        var deleted = Listen(hub, "MobileTerminalsDeleted", e => e.GetProperty("mobileTerminalIds")[0].GetInt32() == second);
        // Unpairing is a DELETE with a JSON body, which needs `Send`.
        Assert.True((await Data(await Send(HttpMethod.Delete, $"{Api}/mobileterminal/{id}/unpair", new { uid = 2002 }))).GetBoolean());
        await deleted.WaitAsync(Wait);
        Assert.DoesNotContain(Items(await Device("mts/paired/all")), m => Uid(m) == 2002);

        Assert.True((await Data(await _client.PutAsync($"{Api}/mobileterminal/{id}/firmwareupdate", null))).GetBoolean());
        // The firmware update runs on the device, so the test polls until its `lastStatus` is
        // "Success"; `clearState` then resets it to "None".
        await Until(async () => (await Device("mts/firmware/update/state")).GetProperty("lastStatus").GetString() == "Success");
        Assert.True((await Data(await _client.PutAsync($"{Api}/mobileterminal/{id}/clearState", null))).GetBoolean());
        Assert.Equal("None", (await Device("mts/firmware/update/state")).GetProperty("lastStatus").GetString());
    }

    [Fact]
    public async Task B8_an_update_to_an_rf_channel_the_station_lacks_is_refused()
    {
        var id = await station.Id(host);
        // Terminal 1001 is expected to be paired already on the shared station.
        var mt = Terminal(await Station(_client, id), 1001)!.Value.GetProperty("mobileTerminalId").GetInt32();

        var response = await _client.PutAsJsonAsync($"{Api}/mobileterminal/{id}/update/{mt}", new { name = "Nowhere", rfChannel = 2 });

        // Channel 2 must be unknown to the station. The refused update must leave the device's
        // name "MT 1001" unchanged.
        Assert.Equal((HttpStatusCode.NotFound, "api_error_rf_channel_with_id_was_not_found"), (response.StatusCode, await Message(response)));
        Assert.Equal("MT 1001", Items(await Device("mts/paired/all")).Single(m => Uid(m) == 1001).GetProperty("name").GetString());
    }

    [Fact]
    public async Task B9_audio_links_are_created_changed_grouped_and_deleted()
    {
        var id = await station.Id(host);
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        // Read before any change, so `leadLink` below is terminal 1001's IEM link as it was at the
        // start of this test.
        var lead = Terminal(await Station(_client, id), 1001)!.Value;
        var mt = Terminal(await Station(_client, id), 1002)!.Value.GetProperty("mobileTerminalId").GetInt32();
        // Moves terminal 1002 to RF channel 0 and waits until the program shows it there, before
        // any links are created on that channel.
        await Data(await _client.PutAsJsonAsync($"{Api}/mobileterminal/{id}/update/{mt}", new { rfChannel = 0 }));
        await Until(async () => Terminal(await Station(_client, id), 1002)!.Value.GetProperty("rfChannel").GetInt32() == 0);
        var iemCreated = Listen(hub, "AudioLinkCreated", e => e.GetProperty("mode").GetInt32() == 7);

        // Creation answers 201 Created. The link's index is taken from the hub message, not from
        // the response.
        var iem = await _client.PostAsJsonAsync($"{Api}/audiolink?baseStationId={id}", new { mobileTerminalId = mt, rfChannel = 0, mode = 7, isIem = true });
        Assert.Equal(HttpStatusCode.Created, iem.StatusCode);
        var iemLink = (await iemCreated.WaitAsync(Wait)).GetProperty("index").GetInt32();
        // `is var known` binds the one station read, so both checks run against the same snapshot:
        // the terminal's IEM link and the station's link list.
        await Until(async () => await Station(_client, id) is var known
                                && Terminal(known, 1002)!.Value.GetProperty("iemAudioLink").GetInt32() == iemLink
                                && known.GetProperty("audioLinks").EnumerateArray().Any(l => l.GetProperty("index").GetInt32() == iemLink));
        // Mode 7 is accepted for IEM but refused for a mic link, and the device's mic link then
        // stays -1.
        var stereoMic = await _client.PostAsJsonAsync($"{Api}/audiolink?baseStationId={id}", new { mobileTerminalId = mt, rfChannel = 0, mode = 7, isIem = false });
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_audio_link_mode_is_not_supported"), (stereoMic.StatusCode, await Message(stereoMic)));
        Assert.Equal(-1, Int(Items(await Device("mts/paired/all")).Single(m => Uid(m) == 1002), "micAudiolinkId"));
        // Excluding `iemLink` keeps a late message about the IEM link from matching the mic-link
        // listener.
        var micCreated = Listen(hub, "AudioLinkCreated", e => e.GetProperty("mode").GetInt32() == 4 && e.GetProperty("index").GetInt32() != iemLink);
        await Data(await _client.PostAsJsonAsync($"{Api}/audiolink?baseStationId={id}", new { mobileTerminalId = mt, rfChannel = 0, mode = 4, isIem = false }));
        var micLink = (await micCreated.WaitAsync(Wait)).GetProperty("index").GetInt32();
        var terminal = Items(await Device("mts/paired/all")).Single(m => Uid(m) == 1002);
        Assert.Equal((iemLink, micLink), (Int(terminal, "iemAudiolinkId"), Int(terminal, "micAudiolinkId")));
        Assert.Contains(Items(await Device("audio/outputs")), o => o.GetProperty("micAudiolinkId").GetInt32() == micLink);
        // Waits until the program lists as many links as the device does.
        await Until(async () => (await Station(_client, id)).GetProperty("audioLinks").GetArrayLength() == Items(await Device("audio/links")).Count);

        var changed = Listen(hub, "AudioLinkChanged", e => e.GetProperty("index").GetInt32() == iemLink);
        // The change is a PUT with the link index in the body; a second hub message must report
        // mode 8.
        await Data(await Send(HttpMethod.Put, $"{Api}/audiolink?baseStationId={id}", new { index = iemLink, mode = 8 }));
        Assert.Equal(8, (await changed.WaitAsync(Wait)).GetProperty("mode").GetInt32());
        var deleted = Listen(hub, "AudioLinkDeleted", e => e.GetProperty("index").GetInt32() == micLink);
        await Data(await Send(HttpMethod.Delete, $"{Api}/audiolink?baseStationId={id}", new { audioLinkId = micLink }));
        await deleted.WaitAsync(Wait);
        // 250 is expected to name no link, so the change is refused with BadRequest.
        var unknown = await Send(HttpMethod.Put, $"{Api}/audiolink?baseStationId={id}", new { index = 250, mode = 8 });
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_audio_link_with_id_not_found"), (unknown.StatusCode, await Message(unknown)));

        var links = Items(await Data(await _client.GetAsync($"{Api}/audiolink?ip={ConfigStation.Ip}")));
        // The program's link list for the address must carry the same indexes, in the same order,
        // as the device's `audiolinkId` values.
        Assert.Equal(Items(await Device("audio/links")).Select(l => l.GetProperty("audiolinkId").GetInt32()), links.Select(l => l.GetProperty("index").GetInt32()));
        Assert.Contains(links, l => l.GetProperty("index").GetInt32() == iemLink && l.GetProperty("mode").GetInt32() == 8);
        var infos = Items(await Data(await _client.GetAsync($"{Api}/audiolink/infos")));
        Assert.Equal(13, infos.Count);

        // Grouping waits until the deleted mic link has gone from the program's record.
        await Until(async () => (await Station(_client, id)).GetProperty("audioLinks").EnumerateArray().All(l => l.GetProperty("index").GetInt32() != micLink));
        var leadLink = lead.GetProperty("iemAudioLink").GetInt32();
        // Grouping 1002 under lead 1001 must give 1002 the lead's IEM link and remove 1002's own
        // IEM link from the device.
        Assert.True((await Data(await _client.PostAsJsonAsync($"{Api}/audiolink/{id}/group",
            new { baseStationId = id, leadMtId = lead.GetProperty("mobileTerminalId").GetInt32(), mtIds = new[] { mt } }))).GetBoolean());
        Assert.Equal(leadLink, Int(Items(await Device("mts/paired/all")).Single(m => Uid(m) == 1002), "iemAudiolinkId"));
        Assert.DoesNotContain(Items(await Device("audio/links")), l => l.GetProperty("audiolinkId").GetInt32() == iemLink);
    }

    [Fact]
    public async Task B10_audio_inputs_outputs_and_the_default_input_interface()
    {
        var id = await station.Id(host);

        // Sources 2 and 3 are read back on the device as "madi1" and "madi2".
        await Data(await _client.PutAsJsonAsync($"{Api}/audiochannel/{id}/Input", new { index = 3, name = "Vocals L", source = 2 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/audiochannel/{id}/Input", new { index = 4, name = "Vocals R", source = 3, iemAudioLink = 1 }));
        // Output 5 disables only Dante, so its MADI2 mode stays "On"; output 6 disables only
        // MADI2.
        await Data(await _client.PutAsJsonAsync($"{Api}/audiochannel/{id}/Output", new { index = 5, micAudioLink = 0, danteEnabled = false }));
        await Data(await _client.PutAsJsonAsync($"{Api}/audiochannel/{id}/Output", new { index = 6, madi2Enabled = false }));
        await Data(await _client.PutAsJsonAsync($"{Api}/audiochannel/{id}/DefaultAudioInputInterface", new { audioChannelSource = 3 }));

        var inputs = Items(await Device("audio/inputs"));
        // Inputs and outputs are read by list position, so the test expects the device's list
        // position to equal the channel index.
        Assert.Equal(("Vocals L", "madi1"), (inputs[3].GetProperty("name").GetString(), inputs[3].GetProperty("source").GetString()));
        Assert.Equal(("Vocals R", "madi2", 1), (inputs[4].GetProperty("name").GetString(), inputs[4].GetProperty("source").GetString(), inputs[4].GetProperty("iemAudiolinkId").GetInt32()));
        var outputs = Items(await Device("audio/outputs"));
        Assert.Equal((0, "Off", "On"), (outputs[5].GetProperty("micAudiolinkId").GetInt32(), outputs[5].GetProperty("commandModeAudioNetwork").GetString(), outputs[5].GetProperty("commandModeMadi2").GetString()));
        Assert.Equal("Off", outputs[6].GetProperty("commandModeMadi2").GetString());
        Assert.Equal(3, (await Station(_client, id)).GetProperty("defaultAudioInputInterface").GetInt32());
    }

    /// <summary>
    /// Raw JSON bodies are used so that out-of-range values (32, -1) and a source of 0 reach the
    /// program as written.
    /// </summary>
    [Theory]
    [InlineData("Input", """{"index":32,"name":"Far"}""", "api_error_audio_channel_index_is_out_of_range")]
    [InlineData("Output", """{"index":-1,"danteEnabled":true}""", "api_error_audio_channel_index_is_out_of_range")]
    [InlineData("DefaultAudioInputInterface", """{"audioChannelSource":0}""", "api_error_audio_channel_source_is_not_valid")]
    public async Task B10_a_channel_out_of_range_or_no_source_is_refused(string path, string body, string error)
    {
        var id = await station.Id(host);

        var response = await _client.PutAsync($"{Api}/audiochannel/{id}/{path}", new StringContent(body, Encoding.UTF8, "application/json"));

        Assert.Equal((HttpStatusCode.BadRequest, error), (response.StatusCode, await Message(response)));
    }

    [Fact]
    public async Task B11_output_clock_sources_of_madi1_madi2_and_word_clock()
    {
        var id = await station.Id(host);

        // The device reports source 5 as "Madi1In", 2 as "Internal96kHz" and 6 as "Madi2In".
        await Data(await _client.PutAsJsonAsync($"{Api}/audiointerface/{id}/madi1", new { audioInterfaceSource = 5 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/audiointerface/{id}/madi2", new { audioInterfaceSource = 2 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/audiointerface/{id}/wordclock", new { audioInterfaceSource = 6 }));

        Assert.Equal("Madi1In", await ClockSource("madi1"));
        Assert.Equal("Internal96kHz", await ClockSource("madi2"));
        Assert.Equal("Madi2In", await ClockSource("wordclock"));
        // An empty body is refused, and madi1 keeps its earlier clock source.
        Assert.Equal(HttpStatusCode.BadRequest, (await _client.PutAsJsonAsync($"{Api}/audiointerface/{id}/madi1", new { })).StatusCode);
        Assert.Equal("Madi1In", await ClockSource("madi1"));
    }

    [Fact]
    public async Task B12_rf_channels_are_updated_within_the_allowed_frequencies_and_removed()
    {
        var id = await station.Id(host);
        await using var hub = await host.ConnectHub("/api/sscv2Hub");
        // Registered before both updates. It matches only the channel set to 600, whose message
        // must report "Bw10Mhz".
        var changed = Listen(hub, "RfChannelChanged", e => e.GetProperty("rfChannel").GetProperty("frequency").GetInt32() == 600);

        await Data(await _client.PutAsJsonAsync($"{Api}/rfchannel/{id}/update/0", new { frequency = 560, transmissionPower = 20, bandwidthMode = "Bw6Mhz" }));
        await Data(await _client.PutAsJsonAsync($"{Api}/rfchannel/{id}/update/1", new { frequency = 600, transmissionPower = 100, bandwidthMode = "Bw10Mhz" }));

        Assert.Equal("Bw10Mhz", (await changed.WaitAsync(Wait)).GetProperty("rfChannel").GetProperty("bandwidthMode").GetString());
        var channels = Items(await Device("rf/channels"));
        // The device stores a frequency sent as 560 as 560000, and "Bw6Mhz" as 6000. For example,
        // 600 becomes 600000 and "Bw10Mhz" becomes 10000.
        Assert.Equal((560000, 20, 6000), (channels[0].GetProperty("frequency").GetInt32(), channels[0].GetProperty("txPower").GetInt32(), channels[0].GetProperty("bandwidthMode").GetInt32()));
        Assert.Equal((600000, 100, 10000), (channels[1].GetProperty("frequency").GetInt32(), channels[1].GetProperty("txPower").GetInt32(), channels[1].GetProperty("bandwidthMode").GetInt32()));
        // Both 900 and 650 must be refused with Conflict "FAILED_FREQUENCY_NOT_ALLOWED". Channel 1
        // keeps 600000.
        foreach (var frequency in new[] { 900, 650 })
        {
            var refused = await _client.PutAsJsonAsync($"{Api}/rfchannel/{id}/update/1", new { frequency });
            Assert.Equal((HttpStatusCode.Conflict, "FAILED_FREQUENCY_NOT_ALLOWED"), (refused.StatusCode, await Message(refused)));
        }

        Assert.Equal(600000, Items(await Device("rf/channels"))[1].GetProperty("frequency").GetInt32());

        // Removing channel 1 leaves it on the device at 474000 and "RfMuted", and unbinds it from
        // every antenna port. Removing it again is refused.
        Assert.True((await Data(await _client.PutAsync($"{Api}/rfchannel/{id}/remove/1", null))).GetBoolean());
        var removed = Items(await Device("rf/channels"))[1];
        Assert.Equal((474000, "RfMuted"), (removed.GetProperty("frequency").GetInt32(), removed.GetProperty("rfState").GetString()));
        Assert.DoesNotContain(Items(await Device("rf/antennas")), p => p.GetProperty("bindings")[0].GetProperty("binding").GetString() == "RfChannel1");
        var again = await _client.PutAsync($"{Api}/rfchannel/{id}/remove/1", null);
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_rf_channel_is_removed"), (again.StatusCode, await Message(again)));
    }

    [Fact]
    public async Task B12_a_transmission_power_the_rf_channel_does_not_take_is_refused()
    {
        var id = await station.Id(host);

        // 42 is expected to be a transmission power the channel refuses, answering BadRequest.
        var response = await _client.PutAsJsonAsync($"{Api}/rfchannel/{id}/update/0", new { transmissionPower = 42 });

        Assert.Equal((HttpStatusCode.BadRequest, "api_error_rf_channel_invalid_tx_power_value"), (response.StatusCode, await Message(response)));
    }

    [Fact]
    public async Task B13_antenna_ports_are_bound_identified_reset_and_scanned()
    {
        var id = await station.Id(host);
        await using var hub = await host.ConnectHub("/api/deviceApiHub");

        await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/bindRfChannel/{id}", new { antennaPortId = 2, rfChannelId = 0 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/bindRfChannel/{id}", new { antennaPortId = 3, rfChannelId = 1 }));
        await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/identify/{id}", new { antennaPortId = 1 }));
        // `Skip(2)` looks at ports 2 and 3, which must now be bound to RF channels 0 and 1; port 1
        // must show `identify`.
        Assert.Equal(["RfChannel0", "RfChannel1"], (await Ports()).Skip(2).Select(p => p.GetProperty("bindings")[0].GetProperty("binding").GetString()));
        Assert.True((await Ports())[1].GetProperty("identify").GetBoolean());
        // Resetting port 3 sets its binding back to "Off".
        await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/resetAntennaPort/{id}", new { antennaPortId = 3 }));
        Assert.Equal("Off", (await Ports())[3].GetProperty("bindings")[0].GetProperty("binding").GetString());

        // Listens for live scan data from port 2, which arrives as `channelId` 2.
        var live = Listen(hub, "FrequencyScanLiveData", e => e.GetProperty("baseStationId").GetInt32() == id && e.GetProperty("channelId").GetInt32() == 2);
        Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/startRfScan/{id}", new { antennaPortId = 2 }))).GetBoolean());
        Assert.Equal("Scan", (await Ports())[2].GetProperty("bindings")[0].GetProperty("binding").GetString());
        var scan = await live.WaitAsync(Wait);
        Assert.Equal("Valid", scan.GetProperty("state").GetString());
        Assert.True(scan.GetProperty("processedRfScanData").GetArrayLength() > 0);
        var carriers = Items(await Device("rf/channels")).Select(c => c.GetProperty("frequency").GetInt32()).ToList();
        var occupancy = scan.GetProperty("occupancy").EnumerateArray()
            .ToDictionary(o => o.GetProperty("frequency").GetDouble(), o => o.GetProperty("value").GetDouble());
        // Occupancy keys are the device's channel frequencies times 1000. With carriers 560000 and
        // 600000, the value at 560000000 must exceed the value at the midpoint 580000000 by more
        // than 30.
        Assert.True(occupancy[carriers[0] * 1000.0] > occupancy[(carriers[0] + carriers[1]) * 500.0] + 30);
        Assert.True((await Data(await _client.PutAsJsonAsync($"{Api}/antennaport/stopRfScan/{id}", new { antennaPortId = 2 }))).GetBoolean());
        // Stopping the scan sets port 2's binding back to "Off".
        Assert.Equal("Off", (await Ports())[2].GetProperty("bindings")[0].GetProperty("binding").GetString());

        // Port 7 must be refused with BadRequest "api_error_antenna_port_id_is_not_valid".
        var bad = await _client.PutAsJsonAsync($"{Api}/antennaport/startRfScan/{id}", new { antennaPortId = 7 });
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_antenna_port_id_is_not_valid"), (bad.StatusCode, await Message(bad)));
    }

    [Fact]
    public async Task B14_network_adapter_address_settings()
    {
        var id = await station.Id(host);

        await Data(await _client.PutAsJsonAsync($"{Api}/networkadapter/{id}/update", new { autoDiscovery = true, method = "Dhcp" }));
        var dhcp = Items(await Device("interfaces/network"))[0];
        Assert.Equal((true, "Dhcp"), (dhcp.GetProperty("autoDiscovery").GetBoolean(), dhcp.GetProperty("ipv4").GetProperty("method").GetString()));
        // Switches back to a fixed address equal to the current one, so the shared station does
        // not move.
        await Data(await _client.PutAsJsonAsync($"{Api}/networkadapter/{id}/update", new { autoDiscovery = false, method = "Fixed", address = ConfigStation.Ip }));
        var ipv4 = Items(await Device("interfaces/network"))[0].GetProperty("ipv4");
        Assert.Equal(("Fixed", ConfigStation.Ip), (ipv4.GetProperty("method").GetString(), ipv4.GetProperty("address").GetString()));

        // A blank address is refused, and the station keeps its address.
        var noAddress = await _client.PutAsJsonAsync($"{Api}/networkadapter/{id}/update", new { method = "Fixed", address = " " });
        Assert.Equal((HttpStatusCode.BadRequest, "api_error_ip_address_invalid_pattern"), (noAddress.StatusCode, await Message(noAddress)));
        Assert.Equal(ConfigStation.Ip, (await Station(_client, id)).GetProperty("ipAddress").GetString());
    }

    [Fact]
    public async Task B14_a_device_given_a_new_address_is_followed_there_and_stays_online()
    {
        const string newIp = "127.0.0.44";
        // Uses its own StandIn device, which also answers at `newIp`, so it can be moved without
        // disturbing the shared station.
        await using var device = await StandIn.Start("127.0.0.43", host.DevicePort, alsoAt: newIp);
        var production = (await Data(await _client.PostAsJsonAsync("api/productionmodule/StageProduction", new { name = "Move " + Guid.NewGuid().ToString("N")[..8] }))).GetProperty("id").GetInt32();
        await Data(await _client.PutAsync($"api/productionmodule/StageProduction/{production}/Online", null));
        await Data(await _client.PostAsJsonAsync($"{Api}/authenticationstate/claim", new { ipAddress = device.Ip, password = ConfigStation.Password }));
        var id = (await Data(await _client.PostAsJsonAsync($"{Api}/basestation/{production}/devices", new { ipAddress = device.Ip }))).GetInt32();
        await Until(async () => (await Station(_client, id)).GetProperty("stateInProduction").GetInt32() == 2);
        await using var hub = await host.ConnectHub("/api/deviceApiHub");
        // Collects every `stateInProduction` this station reports during the move, to check that
        // it never reports 1.
        var states = new System.Collections.Concurrent.ConcurrentQueue<int>();
        hub.On<JsonElement>("DevicePropertyChanged", e =>
        {
            if (e.GetProperty("id").GetInt32() == id)
                states.Enqueue(e.GetProperty("stateInProduction").GetInt32());
        });
        var moved = Listen(hub, "DevicePropertyChanged", e => e.GetProperty("id").GetInt32() == id && e.GetProperty("ipAddress").GetString() == newIp);

        await Data(await _client.PutAsJsonAsync($"{Api}/networkadapter/{id}/update", new { autoDiscovery = false, method = "Fixed", address = newIp }));

        await moved.WaitAsync(Wait);
        // Waits two more seconds after the address change is seen, so that later state changes
        // also land in `states`.
        await Task.Delay(2000);
        Assert.DoesNotContain(1, states);
        var read = await Station(_client, id);
        // After the move the station must be at `newIp` with `stateInProduction` still 2.
        Assert.Equal((newIp, 2), (read.GetProperty("ipAddress").GetString(), read.GetProperty("stateInProduction").GetInt32()));
    }

    /// <summary>
    /// Shared with `ConfigStation`, which waits on the same read during setup.
    /// </summary>
    internal static async Task<JsonElement> Station(HttpClient client, int id) =>
        await Data(await client.GetAsync($"{Api}/basestation/{id}"));

    /// <summary>
    /// Also used by `ConfigStation`. A true result returns at once; otherwise the condition is
    /// polled every 50 ms, and after 10 s the next false result fails the test.
    /// </summary>
    internal static async Task Until(Func<Task<bool>> condition)
    {
        var deadline = DateTime.UtcNow + Wait;
        while (!await condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "condition not met in time");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// The message of an answer (the exception handler writes its answer with PascalCase names).
    /// </summary>
    private static async Task<string?> Message(HttpResponseMessage response) =>
        (await response.Content.ReadFromJsonAsync<JsonElement>()).EnumerateObject()
        .First(p => p.NameEquals("message") || p.NameEquals("Message")).Value.GetString();

    private async Task<HttpResponseMessage> Send(HttpMethod method, string uri, object body) =>
        await _client.SendAsync(new HttpRequestMessage(method, uri) { Content = JsonContent.Create(body) });

    /// <summary>
    /// Prefixes "/api/" to the path and reads the device's JSON through the client that holds the
    /// claim password.
    /// </summary>
    private async Task<JsonElement> Device(string path) => await station.Device.GetFromJsonAsync<JsonElement>("/api/" + path);

    private async Task<List<JsonElement>> Ports() => Items(await Device("rf/antennas"));

    private async Task<string?> ClockSource(string name) =>
        (await Device($"audio/interface/{name}/status")).GetProperty("outputStatus").GetProperty("clockSource").GetString();

    private static List<JsonElement> Items(JsonElement array) => array.EnumerateArray().ToList();

    /// <summary>
    /// Prefers "mtUid" when present and otherwise uses "uid", so the same check works on entries
    /// from the device and from the hub.
    /// </summary>
    private static int Uid(JsonElement terminal) => Int(terminal, terminal.TryGetProperty("mtUid", out _) ? "mtUid" : "uid");

    private static int Int(JsonElement element, string name) => element.GetProperty(name).GetInt32();

    private static JsonElement? Terminal(JsonElement station, int uid) =>
        station.GetProperty("mobileTerminals").EnumerateArray().Cast<JsonElement?>().FirstOrDefault(m => m!.Value.GetProperty("uid").GetInt32() == uid);

    private static Task<JsonElement> ListenMany(HubConnection hub, string method, Func<JsonElement, bool> match)
    {
        var received = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Each message carries an array. Every matching entry tries to complete the task, but only
        // the first one sets its result.
        hub.On<JsonElement[]>(method, all =>
        {
            foreach (var e in all.Where(match))
                received.TrySetResult(e);
        });
        return received.Task;
    }
}
