/*
 * Carries the name of a production whose restoration failed.
 */
namespace CalleTro.Contracts.Notifications;

public class ProductionRestorationFailed
{
    public string Name { get; set; }

    public ProductionRestorationFailed(string name)
    {
        Name = name;
    }
}
