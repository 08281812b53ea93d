using Microsoft.AspNetCore.SignalR;

namespace CalleTro.DeviceApiHub.Hubs;

/// <summary>
/// SignalR hub for pushing device api events to connected clients.
/// </summary>
public class DeviceApiEventHub : Hub<IDeviceApiEventHub>;
