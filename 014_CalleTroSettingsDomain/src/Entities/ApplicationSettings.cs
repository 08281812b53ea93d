/*
 * Stored settings record tagged with a user and an ApplicationType, holding that section's
 * settings in Content, which is empty by default.
 */
using CalleTro.Settings.Domain.Enums;

namespace CalleTro.Settings.Domain.Entities;

public class ApplicationSettings : SettingsBase
{
    public string UserIdentity { get; set; }

    public ApplicationType ApplicationType { get; set; }

    public string Content { get; set; } = string.Empty;
}
