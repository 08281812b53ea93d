/*
 * Carries the name of a production that was restored.
 */
namespace CalleTro.Contracts.Notifications;

public class ProductionRestored
{
    public string Name { get; set; }

    public ProductionRestored(string name)
    {
        Name = name;
    }
}
