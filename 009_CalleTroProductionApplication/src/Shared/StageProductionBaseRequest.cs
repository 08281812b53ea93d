/*
 * Carries one integer Id, set by the constructor and read-only afterwards.
 */
namespace CalleTro.Production.Application.Shared;

public class StageProductionBaseRequest
{
    public int Id { get; }

    public StageProductionBaseRequest(int id)
    {
        Id = id;
    }
}
