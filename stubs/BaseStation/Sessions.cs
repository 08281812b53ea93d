/*
 * Stand-in for the base station's SSE sessions: each stream opened on /api/ssc/state/subscriptions
 * is one session with its own id and subscribed paths; its events wait in a channel until the
 * stream writes them. Wire format (messages end with an empty line):
 *   event: open      data: {"sessionUUID":"…","path":"/api/ssc/state/subscriptions/…"}
 *   event: message   id: <path>[/<numeric key>]   data: <JSON> ("{}" = created; no data line = removed)
 *   event: close     data: {"sessionUUID":"…"}
 */
using System.Collections.Concurrent;
using System.Threading.Channels;

namespace BaseStation;

public sealed class Sessions
{
    public const string StreamPath = "/api/ssc/state/subscriptions";

    private readonly ConcurrentDictionary<string, Session> _sessions = new();

    public IEnumerable<Session> All => _sessions.Values;

    public Session Open()
    {
        var session = new Session(Guid.NewGuid().ToString());
        _sessions[session.Id] = session;
        return session;
    }

    public Session? Get(string id) => _sessions.GetValueOrDefault(id);

    public bool Close(string id)
    {
        if (!_sessions.TryRemove(id, out var session))
        {
            return false;
        }

        session.Events.Writer.TryComplete();
        return true;
    }

    public bool IsSubscribed(string path) => _sessions.Values.Any(s => s.Paths.ContainsKey(path));

    /// <summary>
    /// Sends a value that is not part of the state (audio levels, scan results) to the sessions
    /// subscribed to exactly this path.
    /// </summary>
    public void Publish(string path, string json)
    {
        foreach (var session in _sessions.Values.Where(s => s.Paths.ContainsKey(path)))
        {
            session.Message(path, json);
        }
    }
}

public sealed class Session(string id)
{
    public string Id { get; } = id;

    public ConcurrentDictionary<string, byte> Paths { get; } = new();

    public Channel<string> Events { get; } = Channel.CreateUnbounded<string>();

    public string OpenEvent => $"event: open\ndata: {{\"sessionUUID\":\"{Id}\",\"path\":\"{Sessions.StreamPath}/{Id}\"}}\n\n";

    public string CloseEvent => $"event: close\ndata: {{\"sessionUUID\":\"{Id}\"}}\n\n";

    public void Message(string id, string json) => Events.Writer.TryWrite($"event: message\nid: {id}\ndata: {json}\n\n");

    public void Removed(string id) => Events.Writer.TryWrite($"event: message\nid: {id}\n\n");
}
