/*
 * Holds the auth server URL, read from the configuration section named by SectionName.
 */
namespace CalleTro.Auth.Service;

public class AuthServerSettings
{
    public const string SectionName = "AuthServerSettings";

    public string? Url { get; set; }
}
