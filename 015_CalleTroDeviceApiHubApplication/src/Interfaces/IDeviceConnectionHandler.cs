/*
 * Receives SSE connection open and close events for devices and handles each one asynchronously.
 */
using CalleTro.SSCv2.ServerSentEvents.Events;

namespace CalleTro.DeviceApiHub.Application.Interfaces;

public interface IDeviceConnectionHandler
{
    Task DeviceConnectionCloseEvent(ConnectionClosedEventArgs connectionClosedEventArgs);

    Task DeviceConnectionOpenedEvent(ConnectionOpenedEventArgs connectionOpenedEventArgs);
}
