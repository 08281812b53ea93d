/*
 * Gives an object a settable, unsigned 64-bit tracking identifier.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events
{
    public interface ITracking
    {
        ulong TicketId { get; set; }
    }
}
