using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text.Json;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.Services;

/// <summary>
/// Defines a base class for HTTP communication with device clients, providing methods for sending requests and handling responses.
/// Uses <see cref="IHttpProxyClient"/> to perform HTTP calls.
/// </summary>
public abstract class BaseClient<T>
{
    /// <summary>
    /// Gets the logger instance used for logging base client operations.
    /// </summary>
    protected readonly ILogger<BaseClient<T>> Logger;

    private readonly IHttpProxyClient _proxyClient;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseClient{T}"/> class.
    /// </summary>
    /// <param name="logger">The logger instance to use for logging client operations.</param>
    protected BaseClient(ILogger<BaseClient<T>> logger, IHttpProxyClient proxyClient)
    {
        this.Logger = logger;
        _proxyClient = proxyClient;
    }

    /// <summary>
    /// Sends an HTTP request to the specified device IP address and handles the response, including error handling and result mapping.
    /// </summary>
    protected async Task<SscResponseResult<string>> SendAsync(string deviceIp, HttpMethod httpMethod, string requestUri, int? timeOutSeconds = default, HttpContent? requestContent = null)
    {
        var httpRequestMessage = new HttpRequestMessage(httpMethod, requestUri);
        httpRequestMessage.Content = requestContent;
        var response = timeOutSeconds.HasValue
            ? await _proxyClient.SendAsync(deviceIp, httpRequestMessage, timeOutSeconds.Value)
            : await _proxyClient.SendAsync(deviceIp, httpRequestMessage);

        if (response.IsSuccessStatusCode)
        {
            // Fail if a GET request doesn't return application/json
            if (response.RequestMessage?.Method == HttpMethod.Get
                && response.Content.Headers.ContentType?.MediaType != MediaTypeHeaderValue.Parse("application/json").MediaType)
            {
                return SscResponseResult.HttpError<string>(string.Empty, HttpStatusCode.ServiceUnavailable);
            }

            return SscResponseResult.Success(await response.Content.ReadAsStringAsync());
        }

        var reason = await CheckForErrorResason(response);
        return SscResponseResult.MapResponse<string>(
            response.StatusCode,
            reason);
    }

    /// <summary>
    /// Checks for exceptions during the execution of a function and returns an error response if an exception occurs.
    /// This method helps to provide a consistent error response format for various types of exceptions that may be thrown during the execution of a function, including HTTP request exceptions, socket exceptions, task cancellation exceptions, and general exceptions. By encapsulating the logic for handling these exceptions in a single place, it simplifies error handling for functions that may encounter these issues and ensures that consistent error responses are returned to the calling code.
    /// </summary>
    /// <param name="function">The function to execute and check for exceptions.</param>
    /// <typeparam name="TOut">The type of the result returned by the function.</typeparam>
    /// <returns>An <see cref="SscResponseResult{T}"/> containing the result of the function or an error response if an exception is thrown.</returns>
    protected async Task<SscResponseResult<TOut>> CheckForExceptions<TOut>(Func<Task<SscResponseResult<TOut>>> function)
    {
        try
        {
            return await function.Invoke();
        }
        catch (HttpRequestException httpRequestException)
        {
            if (httpRequestException.InnerException is SocketException { SocketErrorCode: SocketError.TimedOut })
            {
                Logger.LogError(httpRequestException, "Device is not available");
                return new SscResponseResult<TOut>(default, httpRequestException.Message, SscErrorType.HttpError, HttpStatusCode.RequestTimeout);
            }

            Logger.LogError(httpRequestException, httpRequestException.Message);
            return new SscResponseResult<TOut>(default, httpRequestException.Message, SscErrorType.HttpError, HttpStatusCode.InternalServerError);
        }
        catch (TaskCanceledException taskCanceledException)
        {
            // TaskCancelException
            Logger.LogError(taskCanceledException, taskCanceledException.Message);
            return new SscResponseResult<TOut>(default, taskCanceledException.Message, SscErrorType.Unknown, HttpStatusCode.InternalServerError);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, ex.Message);
            return new SscResponseResult<TOut>(default, ex.Message, SscErrorType.Unknown, HttpStatusCode.InternalServerError);
        }
    }

    private async Task<string> CheckForErrorResason(HttpResponseMessage response)
    {
        if (response.StatusCode == HttpStatusCode.Conflict)
        {
            var messageAsString = await response.Content.ReadAsStringAsync();

            return !string.IsNullOrWhiteSpace(messageAsString)
                ? TryGetReason(ref messageAsString, response)
                : response.ReasonPhrase!;
        }

        return response.ReasonPhrase!;
    }

    private string TryGetReason(ref string messageAsString, HttpResponseMessage response)
    {
        try
        {
            return JsonSerializer.Deserialize<SscConflictErrorResponse>(messageAsString)?.Reason ?? response.ReasonPhrase!;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, ex.Message);
            return response.ReasonPhrase!;
        }
    }
}
