using System.Net.Http.Headers;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.Settings;
using Microsoft.Extensions.Options;

namespace CalleTro.SSCv2.Services;

/// <summary>
/// Sends the requests to a device: joins the device IP and the relative path into
/// https://{ip}:{port}/…, adds the device credentials held for that IP and uses the named client
/// "DeviceClient", whose handler checks the pinned device certificate.
/// </summary>
internal class HttpProxyClient(
    IHttpClientFactory httpClientFactory,
    IDevicePasswordHolder devicePasswordHolder,
    IDeviceResilienceStrategy deviceResilienceStrategy,
    IOptions<ConnectionResilience> connectionResilience,
    IOptions<DeviceConnectionSettings> deviceConnectionSettings) : IHttpProxyClient
{
    private const string ClientName = "DeviceClient";
    private const string HealthCheckPath = "/api/ssc/version";

    public Task<HttpResponseMessage> SendAsync(string deviceIp, HttpRequestMessage httpRequest)
        => SendAsync(deviceIp, httpRequest, connectionResilience.Value.HttpRequestTimeOut);

    public Task<HttpResponseMessage> SendAsync(string deviceIp, HttpRequestMessage httpRequest, int timeOutSeconds)
        => Send(deviceIp, httpRequest, timeOutSeconds, HttpCompletionOption.ResponseContentRead,
            deviceResilienceStrategy.PipelineForSendAsync(), CancellationToken.None);

    public Task<HttpResponseMessage> GetAsync(string deviceIp, string requestUri, CancellationToken cancellationToken)
        => GetAsync(deviceIp, requestUri, connectionResilience.Value.HttpRequestTimeOut, cancellationToken);

    /// <summary>
    /// Returns as soon as the headers are read, so the body can be read as a stream (the SSE stream);
    /// the timeout covers only the wait for the headers.
    /// </summary>
    public Task<HttpResponseMessage> GetAsync(string deviceIp, string requestUri, int timeOutSeconds, CancellationToken cancellationToken)
        => Send(deviceIp, new HttpRequestMessage(HttpMethod.Get, requestUri), timeOutSeconds,
            HttpCompletionOption.ResponseHeadersRead, deviceResilienceStrategy.PipelineForGetAsync(), cancellationToken);

    public Task<HttpResponseMessage> HealthCheck(string deviceIp, CancellationToken cancellationToken)
        => Send(deviceIp, new HttpRequestMessage(HttpMethod.Get, HealthCheckPath),
            connectionResilience.Value.HttpHealthCheckRequestTimeOut, HttpCompletionOption.ResponseContentRead,
            deviceResilienceStrategy.PipelineForHealthChecks(), cancellationToken);

    private async Task<HttpResponseMessage> Send(string deviceIp, HttpRequestMessage httpRequest, int timeOutSeconds,
        HttpCompletionOption completionOption, Polly.ResiliencePipeline<HttpResponseMessage> pipeline,
        CancellationToken cancellationToken)
    {
        var client = httpClientFactory.CreateClient(ClientName);
        client.Timeout = timeOutSeconds > 0 ? TimeSpan.FromSeconds(timeOutSeconds) : Timeout.InfiniteTimeSpan;

        var baseUri = new Uri($"https://{deviceIp}:{deviceConnectionSettings.Value.Port}/");
        httpRequest.RequestUri = httpRequest.RequestUri == null
            ? baseUri
            : new Uri(baseUri, httpRequest.RequestUri.OriginalString);

        if (devicePasswordHolder.TryGetCredentials(deviceIp, out var credentials))
        {
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
        }

        return await pipeline.ExecuteAsync(
            async token => await client.SendAsync(httpRequest, completionOption, token), cancellationToken);
    }
}
