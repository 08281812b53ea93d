/*
 * Turns a message, an optional HTTP status code and optional data into an SscResponseResult,
 * letting the status code decide which kind of result is built.
 */
using CalleTro.SSCv2.BuildingBlocks;
using System.Net;

namespace CalleTro.SSCv2Connector.BuildingBlocks;

public static class SscResponseResultExtensions
{
    public static SscResponseResult<T> MapResponse<T>(
      string message,
      int? httpError,
      T? data = default)
    {
        // Both null and 200 mean success, and 422 keeps the data next to the message. Any code not
        // listed, such as 502, falls through to a generic HTTP error that carries that status.
        return httpError switch
        {
            null => SscResponseResult.Success(data, message),
            500 => SscResponseResult.Fail<T>(message),
            404 => SscResponseResult.NotFound<T>(message),
            422 => SscResponseResult.ValidationError(data, message),
            400 or 401 or 403 or 409 => SscResponseResult.HttpError<T>(message, (HttpStatusCode)httpError.Value),
            200 => SscResponseResult.Success(data, message),
            _ => SscResponseResult.HttpError<T>(message, (HttpStatusCode)httpError.Value)
        };
    }
}
