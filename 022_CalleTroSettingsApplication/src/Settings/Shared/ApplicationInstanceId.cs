/*
 * Holds a Guid made once per object, so as a singleton it is process-wide.
 */
namespace CalleTro.Settings.Application.Settings.Shared;

public class ApplicationInstanceId
{
    public Guid InstanceId { get; } = Guid.NewGuid();
}
