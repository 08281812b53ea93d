/*
 * Read-only view of who the user is and how they were authenticated.
 */
namespace CalleTro.Settings.Domain.Models;

public interface IIdentity
{
    string AuthenticationType { get; }

    bool IsAuthenticated { get; }

    string Name { get; }
}
