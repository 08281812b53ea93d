// Stand-in for the wireless base station (a device, not rebuilt): serves its REST + SSE protocol as
// the back end's own code calls it (002's Config/sequencer.json paths, HttpProxyClient,
// ServerSideEventsCommunication, SseClient), over HTTPS with a self-signed certificate made at start.
// Start: dotnet run --project stubs/BaseStation -- --urls https://127.0.0.2:8443 --product P [--serial X]
// where P is the product name the back end's device search expects of a base station. With several
// urls ("https://127.0.0.2:8443;https://127.0.0.3:8443") it answers at each address, as one device
// that may be given another address; its network interface starts with the first.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using BaseStation;
using Microsoft.AspNetCore.Mvc;

var builder = WebApplication.CreateBuilder(args);
var urls = (builder.Configuration["urls"] ?? "https://127.0.0.2:8443").Split(';').Select(u => new Uri(u.Replace("*", "127.0.0.1"))).ToList();
var url = urls[0];
builder.WebHost.UseUrls(urls.Select(u => u.ToString()).ToArray());
var certificate = SelfSignedCertificate(urls.Select(u => u.Host));
builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = certificate));
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var sessions = new Sessions();
var seed = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!;
var state = new DeviceState(seed, sessions, url.Host, builder.Configuration["serial"], builder.Configuration["product"]);
var simulation = new Simulation(state, sessions);
builder.Services.AddHostedService(_ => simulation);

var app = builder.Build();
app.Lifetime.ApplicationStopping.Register(() =>
{
    foreach (var session in sessions.All.ToList())
    {
        sessions.Close(session.Id);
    }
});

// Identity and version answer without credentials (device search, health check); all else needs them.
app.Use(async (context, next) =>
{
    var open = HttpMethods.IsGet(context.Request.Method)
               && context.Request.Path.Value is "/api/device/identity" or "/api/ssc/version";
    if (open || state.Accepts(context.Request.Headers.Authorization))
    {
        await next();
        return;
    }

    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
    context.Response.Headers.WWWAuthenticate = "Basic";
});

app.MapGet(Sessions.StreamPath, async (HttpContext context) =>
{
    var session = sessions.Open();
    context.Response.ContentType = "text/event-stream";
    context.Response.Headers.CacheControl = "no-cache";
    try
    {
        await context.Response.WriteAsync(session.OpenEvent, context.RequestAborted);
        await context.Response.Body.FlushAsync(context.RequestAborted);
        await foreach (var text in session.Events.Reader.ReadAllAsync(context.RequestAborted))
        {
            await context.Response.WriteAsync(text, context.RequestAborted);
            await context.Response.Body.FlushAsync(context.RequestAborted);
        }

        await context.Response.WriteAsync(session.CloseEvent, context.RequestAborted);
    }
    catch (OperationCanceledException)
    {
    }
    finally
    {
        sessions.Close(session.Id);
    }
});
app.MapGet(Sessions.StreamPath + "/{id}",
    (string id) => sessions.Get(id) is { } s ? Results.Json(s.Paths.Keys.ToArray()) : Results.NotFound());
app.MapPost(Sessions.StreamPath + "/{id}/subscribe", (string id, [FromBody] string[] paths) =>
{
    if (sessions.Get(id) is not { } session)
    {
        return Results.NotFound();
    }

    foreach (var path in paths)
    {
        session.Paths.TryAdd(path, 0);
    }

    return Results.Json(session.Paths.Keys.ToArray());
});
app.MapPost(Sessions.StreamPath + "/{id}/unsubscribe", (string id, [FromBody] string[] paths) =>
{
    if (sessions.Get(id) is not { } session)
    {
        return Results.NotFound();
    }

    foreach (var path in paths)
    {
        session.Paths.TryRemove(path, out _);
    }

    return Results.Json(session.Paths.Keys.ToArray());
});
app.MapDelete(Sessions.StreamPath + "/{id}", (string id) => sessions.Close(id) ? Results.Ok() : Results.NotFound());

app.MapPut("/api/device/claim", (JsonObject body) =>
{
    if ((string?)body["password"] is not { Length: > 0 } password)
    {
        return Results.BadRequest();
    }

    state.Claim(password);
    return Results.Ok();
});
app.MapPost("/api/device/entitlement/activation",
    () => Results.Conflict(new { reason = "FAILED_ACTIVATION_REFUSED" }));
app.MapPost("/api/firmware/update", async (HttpRequest request) =>
{
    using var file = new MemoryStream();
    await request.Body.CopyToAsync(file);
    if (file.Length == 0)
    {
        return Results.BadRequest();
    }

    _ = simulation.RunUpdate("/api/firmware/update/state", withProgress: true);
    return Results.Ok();
});
app.MapPut("/api/firmware/update/clear", () =>
{
    state.Update("/api/firmware/update/state", new JsonObject { ["lastStatus"] = "None", ["lastStatusDetailed"] = "None" });
    return Results.Ok();
});
app.MapPost("/api/mts/firmware/update", () =>
{
    _ = simulation.RunUpdate("/api/mts/firmware/update/state", withProgress: false);
    return Results.Ok();
});
app.MapPut("/api/mts/firmware/update/clear", () =>
{
    state.Update("/api/mts/firmware/update/state", new JsonObject { ["lastStatus"] = "None" });
    return Results.Ok();
});
app.MapPost("/api/mts/paired/all", (JsonObject body) =>
{
    var uid = body["uid"] ?? body["mtUid"];
    return uid != null && state.Pair(uid.GetValue<int>()) is { } terminal
        ? Results.Content(terminal.ToJsonString(), "application/json")
        : Results.NotFound();
});
// The output clock source of an audio interface is shown in its status.
app.MapPut("/api/audio/interface/{name}", (string name, JsonObject body) =>
{
    var patch = new JsonObject { ["outputStatus"] = new JsonObject { ["clockSource"] = body["outputClockSource"]?.DeepClone() } };
    return state.Update($"/api/audio/interface/{name}/status", patch) ? Results.Ok() : Results.NotFound();
});

// A usage mark holds for its timer (seconds) from its last PUT.
app.MapPut(Simulation.UsageMarkPath, (JsonObject body) =>
{
    state.Update(Simulation.UsageMarkPath, body);
    _ = simulation.HoldUsageMark();
    return Results.Ok();
});

// An RF channel takes only a frequency its RF restrictions allow.
app.MapPut("/api/rf/channels/{id}", (string id, JsonObject body) =>
{
    if (body["frequency"] is JsonValue frequency && !state.AllowsFrequency(frequency.GetValue<int>()))
    {
        return Results.Conflict(new { reason = "FAILED_FREQUENCY_NOT_ALLOWED" });
    }

    return state.Update($"/api/rf/channels/{id}", body) ? Results.Ok() : Results.NotFound();
});

// Every other path: GET reads, PUT merges, POST adds to an array, DELETE removes an element.
app.Map("/api/{**path}", async (HttpContext context, string path) =>
{
    path = "/api/" + path;
    var method = context.Request.Method;
    if (HttpMethods.IsGet(method))
    {
        return state.Read(path) is { } json ? Results.Content(json, "application/json") : Results.NotFound();
    }

    if (HttpMethods.IsDelete(method))
    {
        return state.Remove(path) ? Results.Ok() : Results.NotFound();
    }

    JsonObject? body;
    try
    {
        body = await JsonNode.ParseAsync(context.Request.Body) as JsonObject;
    }
    catch (System.Text.Json.JsonException)
    {
        body = null;
    }

    if (body == null)
    {
        return Results.BadRequest();
    }

    if (HttpMethods.IsPut(method))
    {
        return state.Update(path, body) ? Results.Ok() : Results.NotFound();
    }

    if (HttpMethods.IsPost(method))
    {
        return state.Add(path, body) is { } element
            ? Results.Content(element.ToJsonString(), "application/json", statusCode: StatusCodes.Status201Created)
            : Results.Conflict(new { reason = "FAILED_NOT_ADDED" });
    }

    return Results.StatusCode(StatusCodes.Status405MethodNotAllowed);
});

app.Run();

static X509Certificate2 SelfSignedCertificate(IEnumerable<string> hosts)
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest("CN=base station stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddDnsName("localhost");
    foreach (var host in hosts)
    {
        if (IPAddress.TryParse(host, out var address))
        {
            names.AddIpAddress(address);
        }
    }

    request.CertificateExtensions.Add(names.Build());
    using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
}
