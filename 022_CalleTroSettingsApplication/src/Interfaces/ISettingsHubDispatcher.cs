/*
 * Broadcasts one settings-changed message to every connected recipient.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ISettingsHubDispatcher
{
    Task SendSettingsChangedMessageToAll(object message);
}
