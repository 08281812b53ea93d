/*
 * Carries the id, title and content of a deleted production. The title and content may be null,
 * and all three stay settable after construction.
 */
namespace CalleTro.Contracts.Production;

public class ProductionDeletedEvent 
{
    public int ProductionId { get; set; }

    public string? ProductionTitle { get; set; }
    
    public string? ProductionContent { get; set; }
    
    public ProductionDeletedEvent(int productionId, string? productionTitle, string? productionContent)
    {
        ProductionId = productionId;
        ProductionTitle = productionTitle;
        ProductionContent = productionContent;
    }
}
