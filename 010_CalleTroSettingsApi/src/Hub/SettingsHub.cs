/*
 * A strongly typed SignalR hub whose clients are invoked through ISettingsHub methods.
 */
using CalleTro.Settings.Application.Interfaces;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.Settings.Api.Hub;

public class SettingsHub : Hub<ISettingsHub>;
