/*
 * Contract pairing a user identity with a role-membership check.
 */
namespace CalleTro.Settings.Domain.Models;

public interface IPrincipal
{
    IIdentity Identity { get; }

    bool IsInRole(string role);
}
