/*
 * An immutable message carrying the id of a deleted production.
 */
namespace CalleTro.Production.Application.Dtos;

public class ProductionDeletedMessage
{
    public int ProductionId { get; }

    public ProductionDeletedMessage(int productionId)
    {
        ProductionId = productionId;
    }
}
