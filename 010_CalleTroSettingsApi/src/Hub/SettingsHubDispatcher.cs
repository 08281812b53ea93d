/*
 * Pushes a settings-changed message to every connected client of SettingsHub through the injected
 * hub context, so code outside the hub can broadcast without holding a hub instance.
 */
using CalleTro.Settings.Application.Interfaces;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.Settings.Api.Hub;

public class SettingsHubDispatcher : ISettingsHubDispatcher
{
    private readonly IHubContext<SettingsHub, ISettingsHub> _hubContext;

    public SettingsHubDispatcher(IHubContext<SettingsHub, ISettingsHub> hubContext)
    {
        _hubContext = hubContext;
    }

    public async Task SendSettingsChangedMessageToAll(object message)
    {
        await _hubContext.Clients.All.SettingsChanged(message);
    }
}
