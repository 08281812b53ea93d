/*
 * Owns the pool of SSE clients and turns connection requests into running clients. AddConnection
 * resolves a client from the scoped factory, registers it under its IP and connection name,
 * attaches handlers and starts it; the subscription and removal methods later find clients by that
 * same IP and name. Client events are re-raised as MessageReceived, tagged with the
 * configuration's base station ID. Client state changes become ClientConnectionOpened or
 * ClientConnectionClosed only when the configuration asks for notification.
 */
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector.Events;
using CalleTro.SSCv2Connector.Factories;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ConnectionClosedEventArgs = CalleTro.SSCv2.ServerSentEvents.Events.ConnectionClosedEventArgs;
using ConnectionOpenedEventArgs = CalleTro.SSCv2.ServerSentEvents.Events.ConnectionOpenedEventArgs;

namespace CalleTro.SSCv2Connector.Managers;

public class SseManager(IServiceProvider serviceProvider, ILogger<SseManager> logger) : ISseManager
{
    private readonly ClientConnectionPool _clientConnectionPool = new();

    public event EventHandler<MessageReceivedEventArgs> MessageReceived;
    public event EventHandler<ConnectionClosedEventArgs> ClientConnectionClosed;
    public event EventHandler<ConnectionOpenedEventArgs> ClientConnectionOpened;

    public Dictionary<string, Dictionary<string, ISseClient>> CurrentClients => _clientConnectionPool.Values;

    /// <summary>
    /// Runs synchronously and returns completed tasks; a Success result means the client was
    /// created, pooled and started, not that the device is connected.
    /// </summary>
    public Task<SscResponseResult<string>> AddConnection(ConnectionConfiguration configuration,
        CancellationToken cancellationToken)
    {
        logger.LogInformation("Adding connection {ConnectionName} with IP: {Ip}",
            configuration.ConnectionName,
            configuration.Ip);

        // The factory is registered as scoped, so a scope is created to resolve it. The scope is
        // disposed when the method returns, while the client it produced stays in the pool.
        using var scope = serviceProvider.CreateScope();
        var client = scope.ServiceProvider.GetService<ISseClientFactory>()?.CreateSseClient();
        if (client is null)
        {
            return Task.FromResult(
                SscResponseResult.ValidationError<string>(configuration.ConnectionName,
                    $"SSE client with IP: {configuration.Ip} was not created"));
        }

        // A duplicate IP and connection name pair fails here; the new client is discarded without
        // being started and the pooled one keeps running.
        if (!_clientConnectionPool.Add(configuration, client))
        {
            logger.LogError(
                "Failed to add connection {Ip}/{ConnectionName} to the pool. Client already exists",
                configuration.Ip, configuration.ConnectionName);

            return Task.FromResult(
                SscResponseResult.ValidationError<string>(configuration.ConnectionName,
                    $"SSE client with IP: {configuration.Ip} was not created"));
        }

        if (configuration.NotifyConnectionChanged)
        {
            logger.LogInformation("Subscribing to connection changed event for {ConnectionName}",
                configuration.ConnectionName);
            // The lambdas capture the base station ID from the configuration, since each raised
            // event needs it alongside the client's IP and name.
            client.ConnectionChanged +=
                (sender, e) => OnSseClientOnConnectionChanged(sender as ISseClient, e, configuration.BaseStationId);
        }

        client.EventReceived +=
            (_, e) => OnSseClientOnEventReceived(e, configuration.BaseStationId);

        // Handlers are attached before Start so that any event raised once the client runs reaches
        // them.
        client.Start(configuration.Ip, configuration.ConnectionName, configuration.Subscriptions,
            configuration.AutomaticReconnect, cancellationToken);
        return Task.FromResult(SscResponseResult.Success<string>(configuration.ConnectionName, string.Empty));
    }


    public async Task<SscResponseResult<string>> AddSubscriptions(string ip, string connectionName,
        string[] subscriptions)
    {
        // Returns NotFound when no client has this IP and name, and Fail when the client reports
        // that the subscription change failed; RemoveSubscriptions follows the same pattern.
        var connection = _clientConnectionPool.GetConnection(ip, connectionName);
        if (connection is null)
        {
            return SscResponseResult.NotFound<string>(
                $"The connection '{connectionName}' does not exist for base station with IP {ip}");
        }

        if (!await connection.Subscribe(subscriptions))
        {
            return SscResponseResult.Fail<string>(
                $"Failed to add subscriptions to connection {connectionName} for base station with IP {ip}");
        }

        return SscResponseResult.Success<string>(connectionName, string.Empty);
    }

    public async Task<SscResponseResult<string>> RemoveSubscriptions(string ip, string connectionName,
        string[] subscriptions)
    {
        var connection = _clientConnectionPool.GetConnection(ip, connectionName);
        if (connection is null)
        {
            return SscResponseResult.NotFound<string>(
                $"The connection '{connectionName}' does not exist for base station with IP {ip}");
        }

        if (!await connection.Unsubscribe(subscriptions))
        {
            return SscResponseResult.Fail<string>(
                $"Failed to remove subscriptions fron connection {connectionName} for base station with IP {ip}");
        }

        return SscResponseResult.Success<string>(connectionName, string.Empty);
    }


    /// <summary>
    /// Maps client states to manager events. ErrorState with RetryCount 0 and the Stopped,
    /// PendingStop or Stopping states raise ClientConnectionClosed, Connected raises
    /// ClientConnectionOpened, and any other state raises nothing; for example, ErrorState with
    /// RetryCount 2 raises no event.
    /// </summary>
    private void OnSseClientOnConnectionChanged(ISseClient client, ConnectionChangedEventArgs connectionChangedEventArgs,
        int baseStationId)
    {
        // This is logged before the null check, so the log line appears even when the sender is
        // not an ISseClient.
        logger.LogInformation("Connection state changed for {ConnectionName} to {State}", client?.Identifier.ConnectionName,
            connectionChangedEventArgs.CurrentState);

        if (client is null)
        {
            logger.LogError("OnSseClientOnConnectionChanged client is null");
            return;
        }
        
        if (connectionChangedEventArgs is not null &&
            connectionChangedEventArgs.CurrentState == SseClientState.ErrorState && connectionChangedEventArgs.RetryCount == 0)
        {
            ClientConnectionClosed?.Invoke(this,
                new ConnectionClosedEventArgs(client.Identifier.DeviceIp, baseStationId,
                    client.Identifier.ConnectionName));
        }
        else if (connectionChangedEventArgs.CurrentState is SseClientState.StoppedState or SseClientState.PendingStop
                 or SseClientState.Stopping)
        {
            ClientConnectionClosed?.Invoke(this,
                new ConnectionClosedEventArgs(client.Identifier.DeviceIp, baseStationId,
                    client.Identifier.ConnectionName));
        }
        else if (connectionChangedEventArgs.CurrentState == SseClientState.Connected)
        {
            ClientConnectionOpened?.Invoke(this,
                new ConnectionOpenedEventArgs(client.Identifier.DeviceIp, baseStationId,
                    client.Identifier.ConnectionName));
        }
    }

    private void OnSseClientOnEventReceived(ServerSentEventReceivedEventArgs e, int baseStationId)
    {
        // The IP comes from the event arguments, while the base station ID comes from the captured
        // configuration.
        MessageReceived?.Invoke(this, new MessageReceivedEventArgs(baseStationId, e.IpAddress, e.Event));
    }

    public bool RemoveAllConnections(string ip)
    {
        // Both removal methods stop the client, clear its subscriptions and drop it from the pool;
        // they return false when the IP or connection name is unknown.
        return _clientConnectionPool.TerminateAllClientConnections(ip);
    }

    public bool RemoveConnection(string ip, string type)
    {
        return _clientConnectionPool.TerminateClientConnection(ip, type);
    }
}
