/*
 * Sends HTTP requests to a device by looking up a named entry in the communication sequencer and
 * using that entry's first request path as the URL, or as the template for it. Each public method
 * follows the same steps: fetch the entry, build the URL, log the request, send it through the
 * base client's SendAsync with the entry's timeout, log the reply, and turn the reply into an
 * SscResponseResult. All of this runs inside the base class's CheckForExceptions. When the name
 * has no entry, or the entry has no request path, GetAsync returns a Fail result while the other
 * methods return NotFound.
 */
using System.Net;
using System.Text;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Extensions;
using CalleTro.SSCv2.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.Services;

internal class DeviceCommunicationV2 : BaseClient<DeviceCommunicationV2>, IDeviceCommunicationV2
{
  private readonly ICommunicationSequencer _communicationSequencer;

  public DeviceCommunicationV2(ICommunicationSequencer communicationSequencer, ILogger<DeviceCommunicationV2> logger, IHttpProxyClient httpProxyClient) : base(logger, httpProxyClient)
  {
    _communicationSequencer = communicationSequencer;
  }

  /// <summary>
  /// Returns the response body as a string on success, unlike the other methods, which only report
  /// true.
  /// </summary>
  public Task<SscResponseResult<string>> GetAsync(string deviceIp, int? id, string methodName, string resourceId = null, string subResourceId = null)
  {
    return CheckForExceptions(async () =>
    {
      var item = await _communicationSequencer.GetSequencerItem(methodName);

      // The pattern test passes only when the entry exists and its Requests array has at least one
      // element, so the index on the next line is in range.
      if (item?.Requests is { Length: > 0 })
      {
        var request = item.Requests[0];
        // A supplied id wins and resourceId and subResourceId are then ignored: request "users"
        // with id 5 gives "users/5".
        var url = id.HasValue ? $"{request}/{id}" : CreateUrl(request, resourceId, subResourceId);

        LogRequest(HttpMethod.Get, url, deviceIp, string.Empty);
        var response = await SendAsync(deviceIp, HttpMethod.Get, url, item.TimeOutSeconds);

        LogResponse(response);
        // Any ErrorType other than None becomes an HTTP error result whose status code comes from
        // HttpError.
        return response.ErrorType != SscErrorType.None
          ? SscResponseResult.HttpError<string>(response.Message, (HttpStatusCode)response.HttpError.Value)
          : SscResponseResult.Success(response.Data, response.Message);
      }

      return SscResponseResult.Fail<string>("api_error_invalid_method_name");
    });
  }

  public async Task<SscResponseResult<bool>> CreateAsync(string deviceIp, string methodName, string data = null)
  {
    return await CheckForExceptions(async () =>
    {
      var item = await _communicationSequencer.GetSequencerItem(methodName);
      // FirstOrDefault yields null both when Requests is null and when it is empty, so the check
      // below covers both cases.
      var url = item?.Requests?.FirstOrDefault();

      if (item != null && url != null)
      {
        LogRequest(HttpMethod.Post, url, deviceIp, data ?? "");
        // A null data argument sends the POST with no body instead of an empty JSON string.
        var content = data == null ? null : new StringContent(data, Encoding.UTF8, "application/json");
        var response = await SendAsync(deviceIp, HttpMethod.Post, url, item.TimeOutSeconds, content);

        LogResponse(response);
        return response.ErrorType != SscErrorType.None
          ? SscResponseResult.HttpError<bool>(response.Message, (HttpStatusCode)response.HttpError.Value)
          : SscResponseResult.Success(true, response.Message);
      }

      return SscResponseResult.NotFound<bool>($"Request {methodName} was not found");
    });
  }

  public async Task<SscResponseResult<bool>> FileUpload(string deviceIp, string methodName, byte[] data)
  {
    return await CheckForExceptions(async () =>
    {
      var item = await _communicationSequencer.GetSequencerItem(methodName);
      var url = item?.Requests?.FirstOrDefault();

      if (item != null && url != null)
      {
        LogRequest(HttpMethod.Post, url, deviceIp, "");
        // The using declaration disposes the byte content once the lambda finishes, after the
        // response has been received.
        using var content = new ByteArrayContent(data);
        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        var response = await SendAsync(deviceIp, HttpMethod.Post, url, item.TimeOutSeconds, content);

        LogResponse(response);
        return response.ErrorType != SscErrorType.None
          ? SscResponseResult.HttpError<bool>(response.Message, (HttpStatusCode)response.HttpError.Value)
          : SscResponseResult.Success(true, response.Message);
      }

      return SscResponseResult.NotFound<bool>($"Request {methodName} was not found");
    });
  }

  public async Task<SscResponseResult<bool>> UpdateAsync(string deviceIp, string methodName, string data = null, string resourceId = null, string subResourceId = null)
  {
    return await CheckForExceptions(async () =>
    {
      var item = await _communicationSequencer.GetSequencerItem(methodName);
      var request = item?.Requests?.FirstOrDefault();

      if (item != null && request != null)
      {
        // Unlike DeleteAsync, the URL here comes from the resource ids rather than a numeric id.
        var url = CreateUrl(request, resourceId, subResourceId);
        var content = data == null ? null : new StringContent(data, Encoding.UTF8, "application/json");

        LogRequest(HttpMethod.Put, url, deviceIp, data ?? "");
        var response = await SendAsync(deviceIp, HttpMethod.Put, url, item.TimeOutSeconds, content);

        LogResponse(response);
        return response.ErrorType != SscErrorType.None
          ? SscResponseResult.HttpError<bool>(response.Message, (HttpStatusCode)response.HttpError.Value)
          : SscResponseResult.Success(true, response.Message);
      }

      return SscResponseResult.NotFound<bool>($"Request {methodName} was not found");
    });
  }

  public Task<SscResponseResult<bool>> DeleteAsync(string deviceIp, string methodName, int id)
  {
    return CheckForExceptions(async () =>
    {
      var item = await _communicationSequencer.GetSequencerItem(methodName);
      var request = item?.Requests?.FirstOrDefault();

      if (item != null && request != null)
      {
        // The id is always appended as a final path segment; the request path is never used as a
        // format template here.
        var url = $"{request}/{id}";

        LogRequest(HttpMethod.Delete, url, deviceIp, string.Empty);
        var response = await SendAsync(deviceIp, HttpMethod.Delete, url, item.TimeOutSeconds);

        LogResponse(response);
        return response.ErrorType != SscErrorType.None
          ? SscResponseResult.HttpError<bool>(response.Message, (HttpStatusCode)response.HttpError.Value)
          : SscResponseResult.Success(true, response.Message);
      }

      return SscResponseResult.NotFound<bool>($"Request {methodName} was not found");
    });
  }

  /// <summary>
  /// Chooses among three URL shapes. A blank resourceId leaves request unchanged. A resourceId with
  /// a blank subResourceId appends it: "zones" and "7" give "zones/7". When both are set, request
  /// is used as a format string: "zones/{0}/items/{1}" with "7" and "3" gives "zones/7/items/3". A
  /// request with no placeholders drops both ids.
  /// </summary>
  internal static string CreateUrl(string request, string resourceId, string subResourceId)
  {
    return string.IsNullOrWhiteSpace(resourceId)
      ? request
      : string.IsNullOrWhiteSpace(subResourceId)
        ? request + "/" + resourceId
        : string.Format(request, resourceId, subResourceId);
  }

  private void LogRequest(HttpMethod method, string url, string ip, string data)
  {
    Logger.LogSSCv2Debug("{Ip};{Method};{Url};{Data}", ip, method, url, data);
  }

  private void LogResponse(SscResponseResult<string> response)
  {
    // Logs the raw response fields on one semicolon-separated debug line, matching the request
    // log's format.
    Logger.LogSSCv2Debug("{Type};{Code};{Message};{Data}", response.ErrorType, response.HttpError, response.Message, response.Data);
  }
}
