using CalleTro.DeviceApiHub.Application.Extensions;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using Microsoft.Extensions.Hosting;
using CalletroSscv2ConnectorEvents = CalleTro.SSCv2Connector.Events;
using SscvEvents = CalleTro.SSCv2.ServerSentEvents.Events;

namespace CalleTro.DeviceApiHub.Services;

/// <summary>
/// Service responsible for handling SSE (Server-Sent Events) message events.
/// </summary>
public class SseMessageEventHandler : IHostedService
{
    private readonly IBaseStationSseManager _sseManager;
    private readonly ISseMessageProcessor _sseMessageProcessor;
    private readonly IDeviceConnectionHandler _deviceConnectionHandler;

    /// <summary>
    /// Initializes a new instance of the <see cref="SseMessageEventHandler"/> class.
    /// </summary>
    public SseMessageEventHandler(
        IBaseStationSseManager sseManager,
        ISseMessageProcessor sseMessageProcessor,
        IDeviceConnectionHandler deviceConnectionHandler)
    {
        _sseManager = sseManager;
        _sseMessageProcessor = sseMessageProcessor;
        _deviceConnectionHandler = deviceConnectionHandler;
    }

    /// <summary>
    /// Starts the service and subscribes to message events.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken)
    {
        _sseManager.MessageReceived += MessageReceived;
        _sseManager.ClientConnectionOpened += ClientConnectionOpened;
        _sseManager.ClientConnectionClosed += ConnectionClosedEvent;

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task StopAsync(CancellationToken cancellationToken)
    {
        _sseManager.MessageReceived -= MessageReceived;
        _sseManager.ClientConnectionOpened -= ClientConnectionOpened;
        _sseManager.ClientConnectionClosed -= ConnectionClosedEvent;
        _sseManager.Dispose();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Handles the event when a message is received.
    /// </summary>
    /// <param name="o">The sender of the event.</param>
    /// <param name="e">The event arguments containing the received message.</param>
    private void MessageReceived(object o, CalletroSscv2ConnectorEvents.MessageReceivedEventArgs e)
    {
        _sseMessageProcessor.ProcessMessage(e);
    }

    /// <summary>
    /// Handles the event when the device connection is opened.
    /// </summary>
    /// <param name="o">The sender of the event.</param>
    /// <param name="e">The event arguments containing the event opened.</param>
    private void ClientConnectionOpened(object o, SscvEvents.ConnectionOpenedEventArgs e)
    {
        _deviceConnectionHandler.DeviceConnectionOpenedEvent(e);
    }

    /// <summary>
    /// Handles the event when the device connection is closed.
    /// </summary>
    /// <param name="o">The sender of the event.</param>
    /// <param name="e">The event arguments containing the closed events.</param>
    private void ConnectionClosedEvent(object o, SscvEvents.ConnectionClosedEventArgs e)
    {
        _deviceConnectionHandler.DeviceConnectionCloseEvent(e);
    }
}
