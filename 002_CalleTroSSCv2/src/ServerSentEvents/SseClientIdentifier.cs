/*
 * Record pairing a device address with a connection name, plus a fixed initial value.
 */
namespace CalleTro.SSCv2.ServerSentEvents;

public record SseClientIdentifier(string DeviceIp, string ConnectionName)
{
    public static SseClientIdentifier InitialIdentifier()
    {
        return new SseClientIdentifier("127.0.0.1", "Unknown");
    }
}
