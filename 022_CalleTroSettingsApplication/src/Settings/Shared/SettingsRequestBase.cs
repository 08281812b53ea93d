/*
 * Base for requests carrying the caller's identity, which defaults to an "unknown" placeholder
 * until it is set.
 */
using CalleTro.Settings.Domain.Models;

namespace CalleTro.Settings.Application.Settings.Shared;

public class SettingsRequestBase
{
    public UserIdentity UserIdentity { get; set; } = new("unknown", false, "none");
}
