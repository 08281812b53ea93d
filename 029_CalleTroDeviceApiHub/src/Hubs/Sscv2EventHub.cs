using Microsoft.AspNetCore.SignalR;

namespace CalleTro.DeviceApiHub.Hubs;

/// <summary>
/// SignalR hub for pushing monitoring events to connected clients.
/// </summary>
public class Sscv2EventHub : Hub<ISscv2EventHub>;
