using System.Text;
using System.Text.Json;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.Services;

/// <summary>
/// Manages the subscriptions of an SSE session, which the device opens with the "open" event of
/// the stream /api/ssc/state/subscriptions:
/// GET {session} lists the subscribed paths, POST {session}/subscribe and POST {session}/unsubscribe
/// take a JSON array of paths, DELETE {session} ends the session.
/// </summary>
internal class ServerSideEventsCommunication : BaseClient<ServerSideEventsCommunication>, IServerSideEventsCommunication
{
    private const string SubscriptionsPath = "/api/ssc/state/subscriptions";

    public ServerSideEventsCommunication(ILogger<ServerSideEventsCommunication> logger, IHttpProxyClient httpProxyClient)
        : base(logger, httpProxyClient)
    {
    }

    public Task<SscResponseResult<string>> GetSubscriptionListAsync(string deviceIp, string sessionUUID)
        => CheckForExceptions(() => SendAsync(deviceIp, HttpMethod.Get, SessionPath(sessionUUID)));

    public Task<SscResponseResult<string>> Subscribe(string deviceIp, string sessionUUID, IEnumerable<string> subscriptions)
        => CheckForExceptions(() => SendAsync(deviceIp, HttpMethod.Post, SessionPath(sessionUUID) + "/subscribe",
            requestContent: ToContent(subscriptions)));

    public Task<SscResponseResult<string>> Unsubscribe(string deviceIp, string sessionUUID, IEnumerable<string> subscriptions)
        => CheckForExceptions(() => SendAsync(deviceIp, HttpMethod.Post, SessionPath(sessionUUID) + "/unsubscribe",
            requestContent: ToContent(subscriptions)));

    public Task<SscResponseResult<string>> DeleteAsync(string deviceIp, string sessionUUID)
        => CheckForExceptions(() => SendAsync(deviceIp, HttpMethod.Delete, SessionPath(sessionUUID)));

    private static string SessionPath(string sessionUUID) => $"{SubscriptionsPath}/{sessionUUID}";

    private static StringContent ToContent(IEnumerable<string> subscriptions)
        => new(JsonSerializer.Serialize(subscriptions), Encoding.UTF8, "application/json");
}
