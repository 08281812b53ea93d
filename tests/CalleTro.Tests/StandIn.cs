using System.Diagnostics;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace CalleTro.Tests;

/// <summary>
/// A base-station stand-in (stubs/BaseStation, as the solution builds it) run as its own process on a
/// loopback address, at the device port the program is set to, answering with the product name the
/// device search expects. Each start makes a new device key; a pause keeps the process (key and
/// password) and only stops it answering, as a device that drops off the network.
/// </summary>
public sealed class StandIn : IAsyncDisposable
{
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);
    private readonly int _port;
    private readonly string _product;
    private readonly string? _alsoAt;
    private Process? _process;

    private StandIn(string ip, int port, string? product, string? alsoAt)
    {
        Ip = ip;
        _port = port;
        _product = product ?? Product;
        _alsoAt = alsoAt;
    }

    public string Ip { get; }

    /// <summary>The product name the device search expects of a base station.</summary>
    public static string Product => (string)typeof(CalleTro.DeviceApiHub.Application.Devices.Commands.SearchDeviceCommandHandler)
        .GetField("BsStandardName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.GetValue(null)!;

    /// <summary>
    /// Starts a base station, or with another product name a device that is none; with alsoAt it
    /// answers at that address too (where it may be moved).
    /// </summary>
    public static async Task<StandIn> Start(string ip, int port, string? product = null, string? alsoAt = null)
    {
        var standIn = new StandIn(ip, port, product, alsoAt);
        await standIn.Start();
        return standIn;
    }

    public async Task Start()
    {
        var dll = FindStandIn();
        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = Path.GetDirectoryName(dll)!,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        start.ArgumentList.Add(dll);
        start.ArgumentList.Add("--urls");
        start.ArgumentList.Add($"https://{Ip}:{_port}" + (_alsoAt == null ? "" : $";https://{_alsoAt}:{_port}"));
        start.ArgumentList.Add("--product");
        start.ArgumentList.Add(_product);
        _process = Process.Start(start)!;
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        using var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true };
        using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(2) };
        var until = DateTime.UtcNow + StartTimeout;
        while (DateTime.UtcNow < until && !_process.HasExited)
        {
            try
            {
                using var answer = await client.GetAsync($"https://{Ip}:{_port}/api/device/identity");
                if (answer.IsSuccessStatusCode)
                {
                    return;
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }

            await Task.Delay(200);
        }

        await Stop();
        throw new InvalidOperationException($"The base-station stand-in did not start on {Ip}:{_port}");
    }

    public async Task Stop()
    {
        if (_process == null)
        {
            return;
        }

        if (!_process.HasExited)
        {
            _process.Kill(entireProcessTree: true);
        }

        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        await _process.WaitForExitAsync(timeout.Token);
        _process.Dispose();
        _process = null;
    }

    public void Pause() => Signal(SigStop);

    public void Resume() => Signal(SigCont);

    public async ValueTask DisposeAsync()
    {
        Resume();
        await Stop();
    }

    private const int SigCont = 18;
    private const int SigStop = 19;

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "kill")]
    private static extern int SendSignal(int pid, int signal);

    private void Signal(int signal)
    {
        if (_process is { HasExited: false })
        {
            SendSignal(_process.Id, signal);
        }
    }

    /// <summary>
    /// The stand-in itself, as the initial user of a device claimed without a password, or as the
    /// control user with the password a claim set.
    /// </summary>
    public static HttpClient DeviceClient(string ip, int port, string? password = null)
    {
        var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true };
        var client = new HttpClient(handler) { BaseAddress = new Uri($"https://{ip}:{port}"), Timeout = TimeSpan.FromSeconds(5) };
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(password == null ? "initialFenlanix:fenlanix" : $"controlFenlanix:{password}")));
        return client;
    }

    public static async Task<JsonElement> DeviceGet(string ip, int port, string path)
    {
        using var client = DeviceClient(ip, port);
        return await client.GetFromJsonAsync<JsonElement>(path);
    }

    public static async Task DevicePut(string ip, int port, string path, object body)
    {
        using var client = DeviceClient(ip, port);
        Assert.True((await client.PutAsJsonAsync(path, body)).IsSuccessStatusCode, path);
    }

    private static string FindStandIn()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (folder != null && !File.Exists(Path.Combine(folder.FullName, "CalleTro.slnx")))
        {
            folder = folder.Parent;
        }

        var bin = new DirectoryInfo(Path.Combine(folder?.FullName ?? ".", "stubs", "BaseStation", "bin"));
        return (bin.Exists ? bin.GetFiles("BaseStation.dll", SearchOption.AllDirectories) : [])
                   .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName
               ?? throw new FileNotFoundException("Build stubs/BaseStation first (it is in the solution)");
    }
}
