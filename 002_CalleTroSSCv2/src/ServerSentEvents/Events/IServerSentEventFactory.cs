/*
 * Turns a parser message result into a BaseServerSentEvent instance.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events
{
    public interface IServerSentEventFactory
    {
        BaseServerSentEvent CreateEvent(ParserMessageResult result);
    }
}
