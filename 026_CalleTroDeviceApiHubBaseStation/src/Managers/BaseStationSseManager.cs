/*
 * Manages the server-sent event connections to base stations by IP and passes the SSE manager's
 * events on to its own subscribers. The constructor attaches handlers to _sseManager's three
 * events, and Dispose detaches them, so messages, openings and closings are relayed for the life
 * of the instance. OpenConnection adds a "Main" connection, then an "AudioLevels" connection, and
 * then adds RF scan subscriptions onto "Main" for each antenna port that reports scanning.
 * AddRfScan and RemoveRfScan later change those same scan subscriptions on "Main", using
 * connection names and paths from _rfScanHelpers.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector.Events;
using CalleTro.SSCv2Connector.Managers;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public sealed class BaseStationSseManager : IBaseStationSseManager, IDisposable
{
    private readonly ISseManager _sseManager;
    private readonly ICommunicationSequencer _communicationSequencer;
    private readonly IRfScanHelpers _rfScanHelpers;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly ILogger<BaseStationSseManager> _logger;

    public event EventHandler<MessageReceivedEventArgs>? MessageReceived;
    public event EventHandler<ConnectionClosedEventArgs>? ClientConnectionClosed;
    public event EventHandler<ConnectionOpenedEventArgs>? ClientConnectionOpened;

    public BaseStationSseManager(ISseManager sseManager,
        ICommunicationSequencer communicationSequencer,
        IRfScanHelpers rfScanHelpers,
        IDeviceCommunicationAdapter deviceCommunicationAdapter,
        ILogger<BaseStationSseManager> logger)
    {
        _sseManager = sseManager;
        _communicationSequencer = communicationSequencer;
        _rfScanHelpers = rfScanHelpers;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _logger = logger;

        // Handlers are attached during construction, so events raised by _sseManager reach this
        // instance's subscribers from creation until Dispose.
        Initialize();
    }

    private void Initialize()
    {
        _sseManager.MessageReceived += OnSseClientOnEventReceived;
        _sseManager.ClientConnectionClosed += OnSseClientOnConnectionClosed;
        _sseManager.ClientConnectionOpened += OnSseClientOnConnectionOpened;
    }

    public void Dispose()
    {
        // Detaching the same three handlers stops _sseManager from calling into this instance
        // after disposal.
        _sseManager.MessageReceived -= OnSseClientOnEventReceived;
        _sseManager.ClientConnectionOpened -= OnSseClientOnConnectionOpened;
        _sseManager.ClientConnectionClosed -= OnSseClientOnConnectionClosed;
        GC.SuppressFinalize(this);
    }

    public async Task<ResponseResult<bool>> OpenConnection(string ip, int baseStationId, CancellationToken cancellationToken)
    {
        // The Main subscription list comes from the communication sequencer and is fetched again
        // on every call.
        var subscriptionList = await _communicationSequencer.GetSubscriptionList();

        // Main connection
        var mainConnection = await _sseManager.AddConnection(
            new ConnectionConfiguration(ip, baseStationId, "Main", subscriptionList, useMarkConnectionTimeout: true),
            cancellationToken);

        // A failed Main connection ends the call before the audio-level connection or any scan
        // subscription is tried. The SSC error type, message and HTTP error are mapped into the
        // result, with false as the data.
        if (mainConnection.ErrorType != SscErrorType.None)
        {
            LogConnectionError("Main");
            return ResponseResult.MapResponse<bool>(mainConnection.ErrorType, mainConnection.Message, mainConnection.HttpError, false);
        }

        // This connection subscribes only to the audio levels path and, unlike Main, passes no
        // useMarkConnectionTimeout argument.
        var audioLevelConnection = await _sseManager.AddConnection(new ConnectionConfiguration(ip, baseStationId, "AudioLevels", ["/api/audio/levels"]), cancellationToken);

        if (audioLevelConnection.ErrorType != SscErrorType.None)
        {
            LogConnectionError("AudioLevels");
            return ResponseResult.MapResponse<bool>(audioLevelConnection.ErrorType, audioLevelConnection.Message, audioLevelConnection.HttpError, false);
        }

        // Scan subscription failures inside this step are only logged, so the method still reports
        // success once both connections are open.
        await AddScanSubscriptions(ip);

        return ResponseResult.Ok<bool>(true);
    }

    public async Task<ResponseResult<bool>> OpenFirmwareUpdateConnection(ConnectionConfiguration connectionConfiguration, CancellationToken cancellationToken)
    {
        var response = await _sseManager.AddConnection(connectionConfiguration, cancellationToken);

        if (response.ErrorType != SscErrorType.None)
        {
            LogConnectionError(connectionConfiguration.ConnectionName);
            return ResponseResult.MapResponse<bool>(response.ErrorType, response.Message, response.HttpError, false);
        }

        return ResponseResult.Ok<bool>(true);
    }

    private async Task AddScanSubscriptions(string ip)
    {
        var ports = await _deviceCommunicationAdapter.GetAntennaPorts(ip);
        // If the antenna ports cannot be read, no scan subscriptions are added and nothing is
        // logged.
        if (ports.ErrorType == ErrorType.None && ports.Data != null)
        {
            foreach (var port in ports.Data)
            {
                // Only the first binding of each port decides whether a scan is active on it.
                if (port.Bindings[0].Binding.IsScanning)
                {
                    // The port ID string is used as the antenna ID, and the scan paths are added
                    // to the existing Main connection.
                    var rfScanResponse = await AddRfScan(ip, port.Id.ValueString);

                    if (rfScanResponse.ErrorType != ErrorType.None)
                    {
                        LogConnectionError(_rfScanHelpers.GetConnectionName(port.Id.ValueString));
                    }
                }
            }
        }
    }

    private void LogConnectionError(string connectionName)
    {
        _logger.LogError("Connection for {ConnectionName} was not established",
            connectionName);
    }

    public bool CloseConnection(string ip)
    {
        // Removes every connection registered for this IP, so Main and AudioLevels are closed
        // together.
        return _sseManager.RemoveAllConnections(ip);
    }

    public async Task<ResponseResult<bool>> AddRfScan(string ip, string antennaId)
    {
        // An antenna ID other than "a" through "d" throws NotSupportedException from the helper,
        // and the exception is not caught here.
        var subscriptionsList = _rfScanHelpers.GetSubscriptions(_rfScanHelpers.GetConnectionName(antennaId));

        // Example: antenna "b" maps to RfScanB, whose results and config paths are added to the
        // Main connection for this IP.
        var result = await _sseManager.AddSubscriptions(ip, "Main", subscriptionsList);

        if (result.ErrorType != SscErrorType.None)
        {
            LogConnectionError(_rfScanHelpers.GetConnectionName(antennaId));
            // Only the message is carried into the failed result.
            return ResponseResult.Fail<bool>(result.Message);
        }

        return ResponseResult.Ok<bool>(true);
    }

    public async Task<ResponseResult<bool>> RemoveRfScan(string ip, string antennaId)
    {
        var subscriptionsList = _rfScanHelpers.GetSubscriptions(_rfScanHelpers.GetConnectionName(antennaId));

        // Mirrors AddRfScan, so an add and a remove for the same antenna ID affect the same two
        // paths on Main.
        var result = await _sseManager.RemoveSubscriptions(ip, "Main", subscriptionsList);

        if (result.ErrorType != SscErrorType.None)
        {
            LogConnectionError(_rfScanHelpers.GetConnectionName(antennaId));
            return ResponseResult.Fail<bool>(result.Message);
        }

        return ResponseResult.Ok<bool>(true);
    }

    #region Event handlers

    private void OnSseClientOnConnectionOpened(object? o, ConnectionOpenedEventArgs e)
    {
        // The args are rebuilt with this manager as the sender and carry the same IP, base station
        // ID and connection name.
        ClientConnectionOpened?.Invoke(this, new ConnectionOpenedEventArgs(e.IpAddress, e.BaseStationId, e.ConnectionName));
    }

    private void OnSseClientOnConnectionClosed(object? o, ConnectionClosedEventArgs e)
    {
        _logger.LogInformation("Connection: {ConnectionName} for device with ID: {BaseStationId} - {Ip} was closed", e.ConnectionName, e.BaseStationId, e.IpAddress);
        // Unlike the other two handlers, this one forwards the original sender together with the
        // same args object.
        ClientConnectionClosed?.Invoke(o, e);
    }

    private void OnSseClientOnEventReceived(object? sender, MessageReceivedEventArgs e)
    {
        MessageReceived?.Invoke(this, e);
    }
    #endregion

}
