/*
 * Carries only the id of a production that has started, and cannot change.
 */
namespace CalleTro.Contracts.Production
{
    public class ProductionStartedEvent
    {
        public int ProductionId { get; }

        public ProductionStartedEvent(int productionId)
        {
            ProductionId = productionId;
        }
    }
}
