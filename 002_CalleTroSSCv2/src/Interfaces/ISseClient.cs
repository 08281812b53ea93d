using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.ServerSentEvents.Events;


namespace CalleTro.SSCv2.Interfaces
{
    public interface ISseClient
    {
        /// <summary>
        /// Gets the current state of the Sse Client.
        /// </summary>
        SseClientState CurrentState { get; }

        /// <summary>
        /// Gets an identifier of the client to differ between several SSE clients on one device for example.
        /// </summary>
        SseClientIdentifier Identifier { get; }

        /// <summary>
        /// Gets a value indicating whether automatic reconnect is activated or not.
        /// When Started with autoReconnect = false, this value is also false
        /// It gets the value true after the reconnection is completed.
        /// It gets the value false if a reconnect is not desired anymore (AutoReconnect = false or shutdown).
        /// </summary>
        bool AutomaticReconnect { get; }


        /// <summary>
        /// Fires when the connection state has changed.
        /// </summary>
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Fires when a server sent event has been received.
        /// </summary>
        event EventHandler<ServerSentEventReceivedEventArgs> EventReceived;

        /// <summary>
        /// This method can be used to initialize the instance or to make parameter changes very fast.
        /// It connects to the server and subscribe to the given subscription paths.
        /// </summary>
        /// <param name="ipAddress">The IpAddress of the device.</param>
        /// <param name="connectionName">Name of the web socket used with everypass gateway. Almost always "sse". </param>
        /// <param name="subscriptionPaths">All subscriptions that should be active after connection.</param>
        /// <param name="automaticReconnect">If the connection dies, automatically try to reconnect or not.</param>
        /// <param name="cancellationToken">Make it possible to cancel a long connection process.</param>
        /// <returns>A task containing the sync operation.</returns>
        Task Start(string ipAddress, string connectionName,
            IEnumerable<string> subscriptionPaths, bool automaticReconnect, CancellationToken cancellationToken);

        /// <summary>
        /// Tries to reconnect and resubscribe to the last given subscriptions.
        /// Call this method only if you are sure, that the connection is down already.
        /// </summary>
        /// <returns>A task containing the sync operation</returns>
        Task Reconnect(bool reset = false);

        /// <summary>
        /// Stops the client.
        /// </summary>
        void Stop();

        /// <summary>
        /// Deletes all subscriptions.
        /// </summary>
        void ClearSubscriptions();

        /// <summary>
        /// Subscribes to the endpoints with the following SubscriptionPaths.
        /// </summary>
        /// <param name="subscriptionPaths">Paths to subscribe to.</param>
        /// <returns>Task containing success or lost.</returns>
        Task<bool> Subscribe(IEnumerable<string> subscriptionPaths);

        /// <summary>
        /// Unsubscribes the server sent events.
        /// </summary>
        /// <param name="subscriptionPaths">Paths to unsubscribe.</param>
        /// <returns>Task containing success or lost.</returns>
        Task<bool> Unsubscribe(IEnumerable<string> subscriptionPaths);

        /// <summary>
        /// Stops the listening, but does not delete the session, so can be reused.
        /// This is useful for longer operations, where the session can be reused lat.
        ///
        /// This happens when the tablet is not able to send watch dog, because it is going into a long sleep.
        /// It would be possible to do it by timer interrupt, but android devices would stop the timer anyway.
        ///
        /// The session would be lost after 3min without watch dog.
        /// To solve the problem, we simply stop listening and do not send watch dogs, making the tablet going into deep-sleep.
        /// </summary>
        void Suspend();
    }
}
