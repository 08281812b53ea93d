/*
 * Adds no members to PairableMTMessage; only its type differs.
 */
namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring
{
    public class PairableMTCreatedMessage : PairableMTMessage
    {
        public PairableMTCreatedMessage()
        {
        }
    }
}
