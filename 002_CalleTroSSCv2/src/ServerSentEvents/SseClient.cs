/*
 * Keeps one long-lived GET stream open to a device and turns what it sends into state changes and
 * events. Start records the device identity, the wanted paths and a cancellation source, hooks
 * wake-up notifications, then awaits CreateSubscription, which reads the stream until it ends.
 * Each parsed event goes to OnEventReceived: an Open event supplies the session id and triggers a
 * subscribe request for every stored path, and Message events are raised to listeners. Every
 * failure path sets a state and then either calls Reconnect or drops all subscriptions and
 * handlers, depending on AutomaticReconnect. TokenSource, SessionId, SubscriptionPaths and
 * CurrentState are shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Extensions;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using EventType = CalleTro.SSCv2.ServerSentEvents.Events.EventType;
using ErrorType = CalleTro.SSCv2.BuildingBlocks.SscErrorType;
#pragma warning disable CS4014

namespace CalleTro.SSCv2.ServerSentEvents
{
    public class SseClient : ISseClient
    {
        #region Private Fields

        /// <summary>
        /// Assigning a new Disposable disposes the previous one, so repeated Start calls never
        /// stack wake-up handlers, and setting it to null in Stop ends the current one.
        /// </summary>
        private readonly SerialDisposable wakeupDetectionSubscription = new();

        #endregion

        #region Properties

        /// <summary>
        /// Holds a fixed initial value until Start replaces it, so log prefixes have something to
        /// print before the client is started.
        /// </summary>
        public SseClientIdentifier Identifier { get; private set; } = SseClientIdentifier.InitialIdentifier();
        public SseClientState CurrentState
        {
            get => _currentState;
            private set
            {
                // Assigning the current value again does nothing: no event fires and the retry
                // counters are not reset.
                if (value == _currentState)
                {
                    return;
                }

                // Shutdown is terminal. After Stop, every later assignment is dropped, including
                // those made by handlers that run once the stream is cancelled.
                switch (CurrentState)
                {
                    case SseClientState.Shutdown:
                        LogDebug("state: {State}; Cannot change state when client is shutdown",
                            CurrentState.ToString());
                        return;
                }

                switch (value)
                {
                    // Reaching Healthy or Connected restores both the per-attempt and the total
                    // retry budget, so a later failure starts with the full allowance.
                    case SseClientState.Healthy:
                    case SseClientState.Connected:
                        RetryAttempt.Reset();
                        RetryAttempt.ResetTotal();
                        break;
                }

                LogDebug("state: {PreviousState}; changed_to: {CurrentState}", _currentState.ToString(),
                    value.ToString());

                // The event fires before the field is written, so a handler that reads
                // CurrentState still sees the previous state. The args carry the old state, the
                // new state and the current attempt count.
                ConnectionChanged
                    ?.Invoke(this, new ConnectionChangedEventArgs(_currentState, value, RetryAttempt.Count));

                _currentState = value;
            }
        }


        /// <summary>
        /// The paths the client wants. They are re-sent on every Open event, so a new session after
        /// a reconnect subscribes to them again, and the set collapses duplicates.
        /// </summary>
        private HashSet<string> SubscriptionPaths { get; set; } = new();

        private RetryAttempt RetryAttempt { get; }
        /// <summary>
        /// Cancels the stream that is currently being read. Start and Reconnect replace it, so it
        /// is null until Start runs.
        /// </summary>
        private CancellationTokenSource? TokenSource { get; set; }
        /// <summary>
        /// The caller's token from Start. Reconnect links each new stream to it as well.
        /// </summary>
        private CancellationToken CallerToken { get; set; }
        /// <summary>
        /// Assigned only from an Open event. Subscribe and Unsubscribe refuse to run while it is
        /// null.
        /// </summary>
        private string? SessionId { get; set; }
        private IHttpProxyClient HttpProxyClient { get; }
        private ILoggerFactory LoggerFactory { get; }

        #endregion

        #region Public Fields

        public event EventHandler<ConnectionChangedEventArgs>? ConnectionChanged;
        public event EventHandler<ServerSentEventReceivedEventArgs>? EventReceived;

        private SseClientState _currentState;


        private readonly ILogger<SseClient> _logger;
        private readonly IServerSideEventsCommunication _sseCommunication;
        private readonly IWakeUpDetector _wakeUpDetector;
        public bool AutomaticReconnect { get; private set; }

        public long TotalRetryAttempts => RetryAttempt.CountTotal;

        public long RetryAttempts => RetryAttempt.Count;

        #endregion

        #region Constructor

        public SseClient(IHttpProxyClient httpProxyClient, IServerSideEventsCommunication sseCommunication,
            IOptions<ConnectionResilience> options, ILoggerFactory loggerFactory, IWakeUpDetector wakeUpDetector)
        {
            HttpProxyClient = httpProxyClient;
            LoggerFactory = loggerFactory;
            _wakeUpDetector = wakeUpDetector;
            _sseCommunication = sseCommunication;
            _logger = loggerFactory.CreateLogger<SseClient>();
            // The per-attempt limit comes from the resilience options. How the total budget is
            // sized is up to RetryAttempt.
            RetryAttempt = new RetryAttempt(options.Value.ConnectionMaxRetryAttempts);
            _logger.LogSSCv2Debug("Client_created; retry_attempts: {RetryAttempts}/{TotalRetryAttempts}",
                RetryAttempt.Count, RetryAttempt.CountTotal);
        }

        #endregion

        #region Public Methods

        public async Task Start(string ipAddress, string connectionName, IEnumerable<string> subscriptionPaths,
            bool automaticReconnect,
            CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(ipAddress);
            ArgumentNullException.ThrowIfNull(connectionName);
            ArgumentNullException.ThrowIfNull(subscriptionPaths);

            // Only the Connected state short-circuits; every other state goes through the full
            // setup again.
            if (CurrentState is SseClientState.Connected)
            {
                LogDebug("state: {State}; already_connected", CurrentState.ToString());
                return;
            }

            Identifier = new SseClientIdentifier(ipAddress, connectionName);
            CurrentState = SseClientState.Probing;
            SubscriptionPaths = subscriptionPaths.ToHashSet();
            // Linked to the caller's token, so either the caller or this client can end the
            // stream.
            TokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            CallerToken = cancellationToken;
            AutomaticReconnect = automaticReconnect;

            // Subscribe takes a synchronous callback, so this async lambda runs as async void and
            // an escaping exception would reach no caller. It is caught and logged here instead.
            wakeupDetectionSubscription.Disposable =
                _wakeUpDetector.Wakeup.Subscribe(async _ =>
                {
                    try
                    {
                        await ReconnectOnWake();
                    }
                    catch (Exception e)
                    {
                        LogError("SseClient Error on wake: {e}", e.Message);
                    }
                });
            // Awaits the whole stream, so Start completes only after the stream ends and its
            // failure handling, including any reconnects, has finished.
            await CreateSubscription();
        }

        public async Task Reconnect(bool reset = false)
        {
            if (CurrentState == SseClientState.Shutdown)
            {
                LogDebug("state: {State}; Cannot reconnect when client is shutdown", CurrentState.ToString());
                return;
            }

            // Every call spends one unit of the total budget before anything else, even when reset
            // is true.
            RetryAttempt.DecrementTotal();
            LogDebug("Total_retry_attempts: {TotalRetryAttempts}", RetryAttempt.CountTotal);

            // Once the total budget is spent, the client only cancels and reports Disconnected; no
            // new stream is opened.
            if (RetryAttempt.ExceededTotally)
            {
                LogDebug("Total_retry_attempts_exceeded");
                CurrentState = SseClientState.Disconnected;
                if (TokenSource != null)
                {
                    await TokenSource.CancelAsync();
                }

                return;
            }

            // Reset restarts only the per-attempt count. The total budget keeps shrinking.
            if (reset)
            {
                RetryAttempt.Reset();
            }

            RetryAttempt.Increment();

            // When per-attempt retries run out, the stream is cancelled and the path set is left
            // intact.
            if (RetryAttempt.Exceeded)
            {
                LogDebug("Retry_attempts_exceeded");
                CurrentState = SseClientState.FailedWithRetry;
                if (TokenSource != null)
                {
                    await TokenSource.CancelAsync();
                }

                // subscriptions should be preserved until device is lost
                return;
            }

            LogDebug("Attempt_to_reconnect: {Attempt}", RetryAttempt.Count);
            // The old stream must be cancelled before TokenSource is replaced, or its read loop
            // would keep a token that nothing can cancel any more.
            if (TokenSource != null)
            {
                await TokenSource.CancelAsync();
            }

            // Linked to the caller's token from Start, as the first stream was.
            TokenSource = CancellationTokenSource.CreateLinkedTokenSource(CallerToken);
            CurrentState = SseClientState.Reconnection;
            // If opening fails again, the handlers call Reconnect once more, so retries nest in
            // this call chain until a stream opens or a budget is spent.
            await CreateSubscription().ConfigureAwait(false);
        }

        /// <summary>
        /// Sets Shutdown first, then cancels the stream and removes the wake-up hook. From then on the
        /// setter ignores all changes and Reconnect returns at once.
        /// </summary>
        public void Stop()
        {
            LogDebug("Stopping client {ConnectionName} with IP: {Ip}", Identifier.ConnectionName,
                Identifier.DeviceIp);
            CurrentState = SseClientState.Shutdown;
            TokenSource?.Cancel();
            wakeupDetectionSubscription.Disposable = null;
        }

        public void Suspend()
        {
            LogDebug("Suspending client {ConnectionName} with IP: {Ip}", Identifier.ConnectionName,
                Identifier.DeviceIp);
            CurrentState = SseClientState.Suspended;

            if (AutomaticReconnect)
            {
                return;
            }

            ClearSubscriptions();
        }

        /// <summary>
        /// Runs on each wake-up notification. The Disconnected state is set before Reconnect, which
        /// spends one unit of both budgets without resetting the attempt count.
        /// </summary>
        private async Task ReconnectOnWake()
        {
            if (TokenSource != null)
            {
                await TokenSource.CancelAsync();
            }

            CurrentState = SseClientState.Disconnected;

            await Reconnect(false);
        }

        /// <summary>
        /// Cancels the stream and moves through Disconnected to FailedWithRetry, so listeners
        /// receive two change events. It does not itself open a new stream.
        /// </summary>
        private void StopAndReconnect()
        {
            LogDebug("Stopping and reconnecting client {ConnectionName} with IP: {Ip}", Identifier.ConnectionName,
                Identifier.DeviceIp);
            TokenSource?.Cancel();
            CurrentState = SseClientState.Disconnected;
            CurrentState = SseClientState.FailedWithRetry;
        }

        /// <summary>
        /// Manually set the state of the client.
        /// </summary>
        public void SetState(SseClientState state)
        {
            // Goes through the property setter, so the Shutdown guard, the retry resets and
            // ConnectionChanged all apply.
            CurrentState = state;
        }

        public async Task<bool> Subscribe(IEnumerable<string> subscriptionPaths)
        {
            ArgumentNullException.ThrowIfNull(subscriptionPaths);

            // Without a session from an Open event, the device has nothing to attach the paths to.
            if (SessionId == null)
            {
                LogError("No_session_id_available");
                return false;
            }

            var arrayOfSubscriptions = subscriptionPaths.ToArray();

            // Paths are stored locally before the request is sent and stay stored even if the
            // device rejects them, so the next Open event sends them again.
            foreach (var subscription in arrayOfSubscriptions)
            {
                if (!SubscriptionPaths.Add(subscription))
                {
                    LogDebug("Subscription: {Subscription}; already_exists", subscription);
                }
            }

            LogDebug("Adding_subscription");

            // The whole input is sent, including paths that were already stored.
            var subscribeResponse =
                await _sseCommunication.Subscribe(Identifier.DeviceIp, SessionId, arrayOfSubscriptions);
            if (subscribeResponse.ErrorType == ErrorType.NoError)
            {
                LogDebug("successfully_subscribed: {Subscriptions}", JsonSerializer.Serialize(arrayOfSubscriptions));
                return true;
            }

            LogError("Error_starting_subscription: {Message}; subscriptions: {Subscriptions}",
                subscribeResponse.Message, JsonSerializer.Serialize(arrayOfSubscriptions));

            return false;
        }

        public async Task<bool> Unsubscribe(IEnumerable<string> subscriptionPaths)
        {
            ArgumentNullException.ThrowIfNull(subscriptionPaths);

            if (SessionId == null)
            {
                LogError("No_session_id_available");
                return false;
            }

            // All-or-nothing check. An empty input passes it, because All is true on an empty
            // sequence.
            if (!subscriptionPaths.All(s => SubscriptionPaths.Contains(s)))
            {
                LogDebug("Not_all_subscriptions_are_present_in_current_subscription_paths");
                return false;
            }

            var arrayOfSubscriptions = subscriptionPaths.ToArray();
            var unsubscribeResponse =
                await _sseCommunication.Unsubscribe(Identifier.DeviceIp, SessionId, arrayOfSubscriptions);

            if (unsubscribeResponse.ErrorType == ErrorType.NoError)
            {
                // Paths are removed locally only after the device confirms the unsubscribe.
                SubscriptionPaths.ExceptWith(arrayOfSubscriptions);
                LogDebug("Successfully_unsubscribed: {Subscriptions}", JsonSerializer.Serialize(arrayOfSubscriptions));
                return true;
            }

            LogError("Error_during_unsubscribe: {message}", unsubscribeResponse.Message);
            return false;
        }

        /// <summary>
        /// Removes every external handler of both events as well as the paths, so nothing is raised
        /// to listeners until handlers are attached again. SessionId is kept.
        /// </summary>
        public void ClearSubscriptions()
        {
            EventReceived = null;
            ConnectionChanged = null;
            SubscriptionPaths.Clear();
            LogDebug("sessionUUID: {SessionUUID}; All_subscriptions_removed ", SessionId ?? "Unknown");
        }

        #endregion

        #region Private Methods

        private async Task CreateSubscription()
        {
            // TokenSource must already be set by Start or Reconnect.
            ArgumentNullException.ThrowIfNull(TokenSource, nameof(TokenSource));
            var token = TokenSource.Token;

            try
            {
                using var response =
                    await HttpProxyClient.GetAsync(Identifier.DeviceIp, "/api/ssc/state/subscriptions",
                        token);
                if (response.IsSuccessStatusCode)
                {
                    await ProcessSubscriptionResponse(response);
                }
                else
                {
                    await HandleFailedSubscription();
                }
            }
            catch (OperationCanceledException e) when (token.IsCancellationRequested)
            {
                HandleOperationCanceledException(e);
            }
            catch (Exception e)
            {
                // Other errors from the request itself are counted as failed
                // subscriptions. Errors from reading the stream are handled inside
                // ProcessSubscriptionResponse.
                await HandleSubscriptionException(e);
            }
        }

        private async Task ProcessSubscriptionResponse(HttpResponseMessage response)
        {
            // A new parser is created for each stream.
            var parser = new StreamParser(LoggerFactory, new DateProvider());
            try
            {
                await using var stream = await response.Content.ReadAsStreamAsync(TokenSource!.Token)
                    .ConfigureAwait(false);
                // The counter is incremented before it is assigned, so the first event gets ticket
                // 2, the next gets 3, and so on.
                uint counter = 1;
                await foreach (var sse in parser.ParseAsync(stream, TokenSource!.Token))
                {
                    IncrementCounter(ref counter);
                    sse.TicketId = counter;
                    // Events for this one resource are never raw-logged.
                    if (sse.ResourceUrl != "/api/audio/levels")
                    {
                        _logger.LogSSCv2Debug("rawData: {RawData}", sse.RawData);
                    }

                    // Awaited one at a time, so handling an Open event, which makes a subscribe
                    // request, delays reading the events that follow.
                    await OnEventReceived(sse);
                }
            }
            catch (IOException ioException)
            {
                await HandleIOException(ioException);
            }
            catch (TaskCanceledException taskCanceledException)
            {
                HandleTaskCanceledException(taskCanceledException);
            }
            catch (OperationCanceledException operationCanceledException)
            {
                HandleOperationCanceledException(operationCanceledException);
            }
            catch (Exception e)
            {
                await HandleGeneralException(e);
            }
        }


        /// <summary>
        /// A non-success status is treated like an exception: the state becomes Failed, then the
        /// client either retries or clears everything.
        /// </summary>
        private async Task HandleFailedSubscription()
        {
            LogDebug("Error_during_starting_subscription");
            CurrentState = SseClientState.Failed;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
                return;
            }

            await Reconnect().ConfigureAwait(false);
        }

        private async Task HandleSubscriptionException(Exception ex)
        {
            LogDebug("Error_during_starting_subscription: {Message}", ex.Message);
            CurrentState = SseClientState.Failed;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
                return;
            }

            await Reconnect().ConfigureAwait(false);
        }

        private async Task HandleIOException(IOException e)
        {
            LogError("SseClient_IO_Exception: {e}", e.Message);
            CurrentState = SseClientState.Failed;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
                return;
            }

            await Reconnect().ConfigureAwait(false);
        }

        /// <summary>
        /// A cancelled stream ends in Disconnected. Subscriptions are cleared only when automatic
        /// reconnect is off, and no retry is started.
        /// </summary>
        private void HandleTaskCanceledException(TaskCanceledException ex)
        {
            LogError("SseClient_stopped: {e}", ex.Message);
            CurrentState = SseClientState.Disconnected;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
            }
        }

        private void HandleOperationCanceledException(OperationCanceledException e)
        {
            LogError("SseClient_operation_cancelled_exception: {e}; Inner_exception: {innerException}", e.Message,
                e.InnerException?.Message ?? "None");
            CurrentState = SseClientState.Disconnected;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
            }
        }

        private async Task HandleGeneralException(Exception e)
        {
            LogError("SseClient_exception: {e}; Inner_exception: {innerException}", e.Message,
                e.InnerException?.Message ?? "None");
            CurrentState = SseClientState.Failed;
            if (!AutomaticReconnect)
            {
                ClearSubscriptions();
                return;
            }

            await Reconnect().ConfigureAwait(false);
        }

        private async Task OnEventReceived(BaseServerSentEvent sse)
        {
            try
            {
                switch (sse.EventType)
                {
                    case EventType.Open:
                        LogDebug("Open_message_received");
                        if (sse is not OpenServerSentEvent openSse)
                        {
                            LogError("Open_message_received_is_not_of_type_OpenServerSentEvent");
                            return;
                        }

                        // The session id is stored even when there are no paths to subscribe.
                        SessionId = openSse.SessionUUID;
                        // With no paths the method returns before Connected is set, so the state
                        // stays at whatever it was before, such as Probing or Reconnection.
                        if (SubscriptionPaths.Count == 0)
                        {
                            LogDebug("No_subscriptions_available");
                            return;
                        }

                        SscResponseResult<string> subscriptionReport =
                            await _sseCommunication.Subscribe(Identifier.DeviceIp, SessionId,
                                SubscriptionPaths.ToArray());

                        if (subscriptionReport.ErrorType != ErrorType.NoError)
                        {
                            LogError("Error_during_starting_subscription: {Message}", subscriptionReport.Message);

                            CurrentState = SseClientState.Failed;

                            // Reconnect cancels the current token, which is the one this stream's
                            // read loop is using.
                            await Reconnect().ConfigureAwait(false);
                            return;
                        }

                        // Through the setter, this also restores both retry budgets.
                        CurrentState = SseClientState.Connected;
                        
                        break;

                    case EventType.Message:
                        EventReceived?.Invoke(this,
                            new ServerSentEventReceivedEventArgs(Identifier.DeviceIp, sse));
                        break;


                    case EventType.Close:
                        LogDebug("Close message received {Message} for device with IP: {Ip}/{ConnectionName}",
                            sse.RawData ?? "No data", Identifier.DeviceIp, Identifier.ConnectionName);
                        // Cancels the current stream. Opening a new one is left to other callers.
                        StopAndReconnect();
                        break;
                    // Any other event type is ignored.
                    default:
                        return;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so one bad event does not end the read
                // loop.
                _logger.LogError(e, e.Message);
            }
        }

        /// <summary>
        /// Wraps around instead of overflowing. At MaxValue-2 the counter becomes MaxValue-1. At
        /// MaxValue-1 the test fails, because the sum equals MaxValue, so the counter goes back to
        /// 1. MaxValue is never reached.
        /// </summary>
        private static void IncrementCounter(ref uint counter)
        {
            if (counter + 1 < uint.MaxValue)
            {
                counter++;
                return;
            }

            // If counter reaches uint.MaxValue, reset it to 1
            counter = 1;
        }

        private void LogDebug(string message, params object[] args)
        {
            // Returns early so the prefixed template is not built when debug output is off.
            if (!_logger.IsEnabled(LogLevel.Debug))
            {
                return;
            }

            // The prefix is placed inside the template, so placeholders in the message still bind
            // to args in order.
            var debugMessage =
                $"client: {Identifier.ConnectionName}; ip: {Identifier.DeviceIp}; {message}";
            _logger.LogSSCv2Debug(debugMessage, args);
        }

        private void LogError(string message, params object[] args)
        {
            // Unlike LogDebug, no level check is made before the template is built.
            var errorMessage =
                $"client: {Identifier.ConnectionName}; ip: {Identifier.DeviceIp}; {message}";
            _logger.LogSSCv2Error(errorMessage, args);
        }

        #endregion
    }
}
