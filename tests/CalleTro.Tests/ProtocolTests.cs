/*
 * Checks the device protocol layer against fakes. A server-sent event stream is fed to
 * StreamParser in seven-byte reads, and the events it yields are compared in order.
 * IDeviceCommunicationV2 is resolved from the program's own service registration, with its HTTP
 * handler replaced by RecordingDevice, which records each request and replays one prepared answer.
 * Parse and CreateCommunication build the object under test, while AssertMessage and the recorded
 * requests do the checking. FixedDate pins event timestamps to Now, and the Credentials holder
 * answers only for DeviceIp, so the Authorization header can be compared exactly.
 */
using System.Net;
using System.Text;
using CalleTro.SSCv2;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.ServerSentEvents.Events;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace CalleTro.Tests;

/// <summary>
/// The device protocol: the SSE stream read into events, and the REST calls built from the
/// sequencer (Config/sequencer.json beside the program) into https://{ip}:{port}/… requests.
/// </summary>
public class ProtocolTests
{
    /// <summary>
    /// Both the calls and the Credentials holder use this address, so TryGetCredentials returns
    /// true for every request made in these tests.
    /// </summary>
    private const string DeviceIp = "127.0.0.2";
    /// <summary>
    /// Fixed clock value handed out by FixedDate; parsed events are expected to carry it as Unix
    /// milliseconds.
    /// </summary>
    private static readonly DateTimeOffset Now = new(2026, 1, 2, 3, 4, 5, TimeSpan.Zero);

    [Fact]
    public async Task StreamParser_ReadsOpenMessagesAndClose_FromAStreamArrivingInPieces()
    {
        // Covers each case once: a comment line (starting with a colon) that yields no event, a
        // message with one data line, one whose two data lines must be joined with a newline, one
        // with no data line, one whose path ends in a word, a close, and a last message never
        // ended by a blank line.
        const string stream =
            "event: open\ndata: {\"sessionUUID\":\"s-1\",\"path\":\"/api/ssc/state/subscriptions/s-1\"}\n\n" +
            ": keep-alive\n\n" +
            "event: message\nid: /api/audio/links/5\ndata: {}\n\n" +
            "event: message\nid: /api/mts/paired/all/17\ndata: {\"name\":\"MT 17\",\ndata: \"connected\":true}\n\n" +
            "event: message\nid: /api/audio/links/5\n\n" +
            "event: message\nid: /api/health/fan/FAN_1/errorstate\ndata: {\"state\":\"Ok\"}\n\n" +
            "event: close\ndata: {\"sessionUUID\":\"s-1\"}\n\n" +
            "event: message\nid: /api/audio/links/6\ndata: {}";

        var events = await Parse(stream);

        // Six events, not seven: the comment yields nothing and the unterminated last message is
        // dropped at end of stream. As expected here, a path ending in a number is split into
        // ResourceUrl and ResourceId ("/api/mts/paired/all/17" gives "/api/mts/paired/all" and
        // "17"), a path ending in a word stays whole with a null id, and a message without data
        // becomes RemoveResource with null RawData.
        Assert.Collection(events,
            e =>
            {
                var open = Assert.IsType<OpenServerSentEvent>(e);
                Assert.Equal(EventType.Open, open.EventType);
                Assert.Equal("s-1", open.SessionUUID);
                // The open event's ResourceUrl comes from the path field inside its data, not from
                // an id line.
                Assert.Equal("/api/ssc/state/subscriptions/s-1", open.ResourceUrl);
            },
            e => AssertMessage<CreateResourceServerSentEvent>(e, "/api/audio/links", "5", "{}"),
            e => AssertMessage<UpdateServerSentEvent>(e, "/api/mts/paired/all", "17", "{\"name\":\"MT 17\",\n\"connected\":true}"),
            e => AssertMessage<RemoveResourceServerSentEvent>(e, "/api/audio/links", "5", null),
            e => AssertMessage<UpdateServerSentEvent>(e, "/api/health/fan/FAN_1/errorstate", null, "{\"state\":\"Ok\"}"),
            e =>
            {
                var close = Assert.IsType<CloseServerSentEvent>(e);
                Assert.Equal(EventType.Close, close.EventType);
                // Only the type and the FixedDate timestamp are checked for close.
                Assert.Equal(Now.ToUnixTimeMilliseconds(), close.Timestamp);
            });
    }

    [Fact]
    public async Task StreamParser_UnknownEventType_EndsTheStream()
    {
        // The first message is already yielded when the ping event is read; the exception surfaces
        // while Parse is still enumerating, so an unknown event name aborts the read instead of
        // being skipped.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            Parse("event: message\nid: /api/device/site\ndata: {}\n\nevent: ping\ndata: {}\n\n"));
    }

    /// <summary>
    /// Each row holds a label used only in the test name, the call, and the HTTP method and path
    /// the sequencer should produce. Names match in any case ("networkadapters"), trailing strings
    /// fill the resource and sub-resource slots ("a", "0" give /api/rf/scan/a/0/config), an id
    /// becomes the last segment, and create and file upload POST to the bare collection path.
    /// </summary>
    public static TheoryData<string, Func<IDeviceCommunicationV2, Task>, string, string> Requests => new()
    {
        { "get by id", d => d.GetAsync(DeviceIp, 3, "AudioLinks"), "GET", "/api/audio/links/3" },
        { "get, name in any case", d => d.GetAsync(DeviceIp, null, "networkadapters"), "GET", "/api/interfaces/network" },
        { "get with resource and sub-resource", d => d.GetAsync(DeviceIp, null, "FrequencyScanSettings", "a", "0"), "GET", "/api/rf/scan/a/0/config" },
        { "update of a resource", d => d.UpdateAsync(DeviceIp, "RfChannels", "{\"txPower\":10}", "2"), "PUT", "/api/rf/channels/2" },
        { "update with resource and sub-resource", d => d.UpdateAsync(DeviceIp, "FrequencyScanSettings", "{\"rbw\":\"Low\"}", "b", "0"), "PUT", "/api/rf/scan/b/0/config" },
        { "create", d => d.CreateAsync(DeviceIp, "AudioLinks", "{\"modeId\":4}"), "POST", "/api/audio/links" },
        { "delete by id", d => d.DeleteAsync(DeviceIp, "MobileTerminals", 17), "DELETE", "/api/mts/paired/all/17" },
        { "file upload", d => d.FileUpload(DeviceIp, "FirmwareUpdate", [1, 2, 3]), "POST", "/api/firmware/update" },
    };

    [Theory]
    [MemberData(nameof(Requests))]
    public async Task DeviceCommunication_BuildsTheDeviceUrlFromTheSequencer(string _, Func<IDeviceCommunicationV2, Task> call,
        string method, string path)
    {
        var device = new RecordingDevice(HttpStatusCode.OK, "application/json", "{}");
        var communication = CreateCommunication(device);

        await call(communication);

        // Assert.Single also shows that a successful call sends exactly one request, with no
        // retry.
        var request = Assert.Single(device.Requests);
        Assert.Equal(method, request.Method);
        // Port 8443 is the value set in CreateCommunication's in-memory configuration.
        Assert.Equal($"https://{DeviceIp}:8443{path}", request.Uri);
        // The header is "Basic " followed by the held string unchanged; the holder already stores
        // it encoded.
        Assert.Equal("Basic dXNlcjpwYXNz", request.Authorization);
    }

    [Fact]
    public async Task DeviceCommunication_UnknownMethodName_SendsNothing()
    {
        var device = new RecordingDevice(HttpStatusCode.OK, "application/json", "{}");
        var communication = CreateCommunication(device);

        // The name lookup fails before any HTTP work, so nothing reaches the handler. The two
        // methods report it differently: GetAsync gives Failed with a message key, UpdateAsync
        // gives NotFound.
        var get = await communication.GetAsync(DeviceIp, null, "NoSuchMethod");
        var update = await communication.UpdateAsync(DeviceIp, "NoSuchMethod", "{}");

        Assert.Empty(device.Requests);
        Assert.Equal((SscErrorType.Failed, "api_error_invalid_method_name"), (get.ErrorType, get.Message));
        Assert.Equal(SscErrorType.NotFound, update.ErrorType);
    }

    /// <summary>
    /// A 200 whose content type is not JSON is reported as 503 with an empty message, a JSON error
    /// body supplies its reason field as the message, and an error with an empty body falls back to
    /// the status name.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.OK, "text/plain", "device text", 503, "")]
    [InlineData(HttpStatusCode.Conflict, "application/json", "{\"reason\":\"api_error_audio_link_in_use\"}", 409, "api_error_audio_link_in_use")]
    [InlineData(HttpStatusCode.Unauthorized, "application/json", "", 401, "Unauthorized")]
    public async Task DeviceCommunication_MapsTheDeviceAnswerOfAGet(HttpStatusCode status, string contentType, string body,
        int expectedCode, string expectedMessage)
    {
        var communication = CreateCommunication(new RecordingDevice(status, contentType, body));

        var result = await communication.GetAsync(DeviceIp, null, "DeviceSite");

        Assert.Equal(SscErrorType.HttpError, result.ErrorType);
        Assert.Equal(expectedCode, result.HttpError);
        Assert.Equal(expectedMessage, result.Message);
    }

    [Fact]
    public async Task DeviceCommunication_DeviceNotAnswering_GivesServiceUnavailable()
    {
        // The handler throws instead of answering, and the communication turns the
        // HttpRequestException into a 503 HttpError rather than letting it escape.
        var communication = CreateCommunication(new RecordingDevice(new HttpRequestException("no route to host")));

        var result = await communication.UpdateAsync(DeviceIp, "DeviceSite", "{}");

        Assert.Equal((SscErrorType.HttpError, 503), (result.ErrorType, result.HttpError));
    }

    private static async Task<List<BaseServerSentEvent>> Parse(string text)
    {
        var parser = new StreamParser(NullLoggerFactory.Instance, new FixedDate());
        var events = new List<BaseServerSentEvent>();
        // Each read returns at most seven bytes, so field names, values and blank lines arrive
        // split across reads, and the parser has to keep partial lines between them.
        await foreach (var e in parser.ParseAsync(new TrickleStream(Encoding.UTF8.GetBytes(text)), CancellationToken.None))
        {
            events.Add(e);
        }

        return events;
    }

    private static void AssertMessage<T>(BaseServerSentEvent e, string url, string? id, string? data) where T : ServerSentEvent
    {
        var message = Assert.IsType<T>(e);
        Assert.Equal(EventType.Message, message.EventType);
        // Comparing one tuple makes a failure show url, id and data together.
        Assert.Equal((url, id, data), (message.ResourceUrl, message.ResourceId, message.RawData));
        Assert.Equal(Now.ToUnixTimeMilliseconds(), message.Timestamp);
    }

    /// <summary>
    /// The device communication as the program registers it, with the device port set to 8443, held
    /// credentials for the device and the device itself replaced by <paramref name="device"/>.
    /// </summary>
    private static IDeviceCommunicationV2 CreateCommunication(RecordingDevice device)
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["DeviceConnectionSettings:Port"] = "8443",
                ["ConnectionResilience:HttpRequestTimeOut"] = "5",
            })
            .Build();
        var services = new ServiceCollection();
        services.AddLogging();
        // The program's own registration, so the sequencer and URL building under test are the
        // real ones.
        services.RegisterDeviceCommunication(configuration);
        // When a single service is resolved, the last registration wins, so this holder is the one
        // used.
        services.AddSingleton<IDevicePasswordHolder>(new Credentials(DeviceIp, "dXNlcjpwYXNz"));
        // Configuration actions for a named client run in registration order, so this primary
        // handler is applied after the registration's own setup, and requests on "DeviceClient"
        // end in device.
        services.AddHttpClient("DeviceClient").ConfigurePrimaryHttpMessageHandler(() => device);
        return services.BuildServiceProvider().GetRequiredService<IDeviceCommunicationV2>();
    }

    private sealed class FixedDate : IDateProvider
    {
        public DateTimeOffset GetCurrentDate() => Now;
    }

    /// <summary>
    /// Hands out at most 7 bytes per read, so messages arrive split over several reads.
    /// </summary>
    private sealed class TrickleStream(byte[] data) : MemoryStream(data)
    {
        /// <summary>
        /// Slicing the buffer limits the read size while the MemoryStream position still advances,
        /// so the whole content is delivered over several reads.
        /// </summary>
        public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
            => base.ReadAsync(buffer[..Math.Min(buffer.Length, 7)], cancellationToken);
    }

    private sealed class Credentials(string ip, string credentials) : IDevicePasswordHolder
    {
        /// <summary>
        /// Not expected to be called here; a call fails the test with NotSupportedException, as
        /// UpdateIP does.
        /// </summary>
        public void AddOrUpdateCredentials(string ip, string base64EncodedCredentials) => throw new NotSupportedException();

        /// <summary>
        /// Always fills the out value, but returns true only for the configured address.
        /// </summary>
        public bool TryGetCredentials(string deviceIp, out string base64EncodedCredentials)
        {
            base64EncodedCredentials = credentials;
            return deviceIp == ip;
        }

        public void UpdateIP(string oldIp, string newIp) => throw new NotSupportedException();
    }

    /// <summary>
    /// Method name, absolute URI as text, and the Authorization header text, which is null when the
    /// header is absent.
    /// </summary>
    private sealed record SentRequest(string Method, string Uri, string? Authorization);

    private sealed class RecordingDevice : HttpMessageHandler
    {
        /// <summary>
        /// Invoked once per request, so each request gets its own freshly built response.
        /// </summary>
        private readonly Func<HttpResponseMessage> _answer;

        public RecordingDevice(HttpStatusCode status, string contentType, string body)
            => _answer = () => new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, contentType) };

        /// <summary>
        /// The answer throws, so SendAsync throws directly rather than returning a faulted task.
        /// </summary>
        public RecordingDevice(Exception failure) => _answer = () => throw failure;

        public List<SentRequest> Requests { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Recorded before the answer is produced, so requests whose answer throws are still
            // listed.
            Requests.Add(new SentRequest(request.Method.Method, request.RequestUri!.ToString(),
                request.Headers.Authorization?.ToString()));
            var response = _answer();
            // Links the response to its request, as a real handler does, for code that reads
            // response.RequestMessage.
            response.RequestMessage = request;
            return Task.FromResult(response);
        }
    }
}
