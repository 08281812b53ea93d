using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;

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
        Client = Factory.CreateClient();
    }

    public string DataFolder { get; }

    public WebApplicationFactory<Program> Factory { get; }

    public HttpClient Client { get; }

    public async Task<HubConnection> ConnectHub(string path)
    {
        var connection = new HubConnectionBuilder()
            .WithUrl(new Uri(Factory.Server.BaseAddress, path), o => o.HttpMessageHandlerFactory = _ => Factory.Server.CreateHandler())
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
