/*
 * Applies a base station's reported IPv4 settings to its stored record and then reconnects to the
 * station at the new address. Handle accepts only events whose method matches ManualMode, whose
 * address differs from the stored one and is not null. It then copies address, gateway and netmask
 * and saves the record. Next it moves the device password holder from the old address to the new
 * one and opens a new event connection. The network adapter change is announced only if that
 * connection succeeds.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class NetworkAdapterSseEventHandler : BaseStationSseEventHandler<NetworkAdapterUpdateDto>, INetworkAdapterSseEventHandler
{
    private readonly IBaseStationSseManager _baseStationSseManager;
    private readonly IAuthenticationService _authenticationService;
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    /// <summary>
    /// Compared exactly against the event's IPv4 method; any other method string, in any other
    /// case, stops the handler.
    /// </summary>
    private const string ManualMode = "Fixed";

    public NetworkAdapterSseEventHandler(
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository,
        ILogger<NetworkAdapterSseEventHandler> logger, 
        IBaseStationSseManager baseStationSseManager, 
        IAuthenticationService authenticationService)
     : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _baseStationSseManager = baseStationSseManager;
        _authenticationService = authenticationService;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, NetworkAdapterUpdateDto data, BaseStationDto baseStation)
    {
        _logger.LogDebug("NetworkAdapterSseEventHandler IP address from db: {Data};{ThreadId};{ThreadName}", baseStation.IpAddress, Environment.CurrentManagedThreadId, Thread.CurrentThread.Name);
        
        if (data.Ipv4.Method != ManualMode)
        {
            _logger.LogError("Network adapter is not in Manual Mode");
            return;
        }
    
        // An unchanged address stops the handler here, so gateway or netmask changes that come
        // with the same address are not stored.
        if (data.Ipv4.Address == baseStation.IpAddress)
        {
            _logger.LogError("Network adapter has the same IP address as previously");
            return;
        }

        if (data.Ipv4.Address is null)
        {
            _logger.LogError("Mapping to NetworkAdapterDto Address resulted in null {Message}", sseMessage.Event.RawData);
            return;
        }

        // The old address is kept so the password holder can be moved from it once the record
        // holds the new one.
        var oldIpAddress = baseStation.IpAddress;
        baseStation.IpAddress = data.Ipv4.Address;
        // A missing gateway or netmask is stored as an empty string rather than null.
        baseStation.Gateway = data.Ipv4.Gateway ?? string.Empty;
        baseStation.NetMask = data.Ipv4.NetMask ?? string.Empty;

        await _deviceApiHubRepository.UpdateBaseStation(baseStation);

        // The password holder is moved before the new connection is opened.
        _authenticationService.SyncDevicePasswordHolder(oldIpAddress, baseStation.IpAddress);
        var result = await _baseStationSseManager.OpenConnection(baseStation.IpAddress, baseStation.Id);
        // On failure the new address is already saved, but no change notification is sent.
        if (result.ErrorType != ErrorType.Success)
        {
            _logger.LogError("Connection to the Base Station was not established due to: {Message}", result.Message);
            return;
        }

        await _deviceEventsNotificationSender.NetworkAdapterChanged(baseStation);
    }
}
