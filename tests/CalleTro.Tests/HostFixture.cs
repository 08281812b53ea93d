using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Tests;

/// <summary>
/// The program as its start joins it, in process, with the application-data folder (where the
/// LiteDB files go) moved to a fresh temporary folder.
/// </summary>
public sealed class HostFixture : IDisposable
{
    public HostFixture()
    {
        DataFolder = Directory.CreateTempSubdirectory("calletro-tests").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
        Factory = new WebApplicationFactory<Program>();
        // Kestrel on a free loopback port, so hub clients connect over WebSockets as browsers do (the
        // program's logging middleware buffers response bodies, which the in-memory test server's
        // WebSockets and the streaming transports cannot pass).
        Factory.UseKestrel(0);
        Client = Factory.CreateClient();
    }

    public string DataFolder { get; }

    public WebApplicationFactory<Program> Factory { get; }

    public HttpClient Client { get; }

    /// <summary>The port at which the program reaches its devices, where the stand-ins listen.</summary>
    public int DevicePort => Factory.Services.GetRequiredService<IConfiguration>().GetValue<int>("DeviceConnectionSettings:Port");

    public async Task<HubConnection> ConnectHub(string path)
    {
        var connection = new HubConnectionBuilder()
            .WithUrl(new Uri(Client.BaseAddress!, path), o => o.Transports = HttpTransportType.WebSockets)
            .Build();
        await connection.StartAsync();
        return connection;
    }

    public void Dispose()
    {
        Client.Dispose();
        Factory.Dispose();
    }
}

[CollectionDefinition(Name)]
public class HostCollection : ICollectionFixture<HostFixture>
{
    public const string Name = "host";
}
