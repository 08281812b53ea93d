/*
 * Sends HTTP requests to a device identified by its IP, covering general sends, GETs and health
 * checks. SendAsync and GetAsync each have an overload that adds a timeout in seconds. GETs and
 * health checks take a cancellation token, while the sends take none.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IHttpProxyClient
    {
        Task<HttpResponseMessage> SendAsync(string deviceIp, HttpRequestMessage httpRequest);

        Task<HttpResponseMessage> SendAsync(string deviceIp, HttpRequestMessage httpRequest, int timeOutSeconds);

        Task<HttpResponseMessage> GetAsync(string deviceIp, string requestUri, CancellationToken cancellationToken);

        Task<HttpResponseMessage> GetAsync(string deviceIp, string requestUri, int timeOutSeconds, CancellationToken cancellationToken);

        Task<HttpResponseMessage> HealthCheck(string deviceIp, CancellationToken cancellationToken);
    }
}
