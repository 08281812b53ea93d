/*
 * Concrete identity whose authentication type and status are fixed at construction, while Name can
 * still be changed afterwards; the constructor stores its arguments without checking them.
 */
namespace CalleTro.Settings.Domain.Models;

public class UserIdentity : IIdentity
{
    public string AuthenticationType { get; }
    public bool IsAuthenticated { get; }
    public string Name { get; set; }

    public UserIdentity(string name, bool isAuthenticated, string authenticationType)
    {
        Name = name;
        IsAuthenticated = isAuthenticated;
        AuthenticationType = authenticationType;
    }
}
