/*
 * Lets clients receive a settings-changed message carrying an untyped payload.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ISettingsHub
{
    Task SettingsChanged(object message);
}
