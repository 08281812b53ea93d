/*
 * Wraps an operation's data together with a message, an error category and a numeric code. The
 * static factory methods fill these in for the success, failure, not-found, validation and HTTP
 * error cases. MapResponse chooses between success and HTTP error based on a status code.
 */
using System.Net;

namespace CalleTro.SSCv2.BuildingBlocks;

public static class SscResponseResult
{
    public static SscResponseResult<T> HttpError<T>(string message, HttpStatusCode statusCode)
    => new(default, message, SscErrorType.HttpError, statusCode);
    
    public static SscResponseResult<T> Fail<T>(string message = "")
        => new(default, message, SscErrorType.Failed);

    public static SscResponseResult<T> NotFound<T>(string message)
        => new(default, message, SscErrorType.NotFound);
    
    public static SscResponseResult<T> ValidationError<T>(T data, string message)
        => new(data, message, SscErrorType.ValidationError);
    
    public static SscResponseResult<T> Success<T>(T data, string message = "", SscErrorType sscErrorType = SscErrorType.None)
        => new(data, message, sscErrorType, HttpStatusCode.OK);

    public static SscResponseResult<T> MapResponse<T>(HttpStatusCode statusCode, string message, T data = default)
    {
        // A null message becomes e.g. "HTTP error 404: NotFound", while an empty string is kept as
        // it is.
        var defaultMsg = $"HTTP error {(int)statusCode}: {statusCode}";
        var statusCodeReason = message ?? defaultMsg;
        // Only exactly 200 counts as success; 201 or 204, for example, become HttpError results
        // that carry their code.
        if (statusCode != HttpStatusCode.OK)
        {
            return HttpError<T>(statusCodeReason, statusCode);
        }

        return Success(data, statusCodeReason);
    }
}

public class SscResponseResult<T> : ISscResponseResult<T>
{
    public T Data { get; set; }
    public string Message { get; set; }
    public SscErrorType ErrorType { get; set; }

    public int? HttpError { get; }

    public SscResponseResult(
        T data,
        string message,
        SscErrorType errorType = SscErrorType.None,
        HttpStatusCode? statusCode = null)
    {
        Data = data;
        Message = message;
        ErrorType = errorType;
        // Without a status code, the enum's ordinal is stored instead, so Fail gives 5 and
        // NotFound gives 1, sharing this field with real status codes such as 200 or 404.
        HttpError = statusCode == null ? (int)errorType : (int)statusCode;
    }

    public int GetHttpError()
        => HttpError ?? 0;
}

public interface IResponseResult
{
    string Message { get; set; }
    SscErrorType ErrorType { get; set; }
    int? HttpError { get; }
    int GetHttpError();
}

public interface ISscResponseResult<T> : IResponseResult
{
    T Data { get; set; }
}

/// <summary>
/// Member order sets the integers stored in HttpError, so reordering the members changes those
/// values.
/// </summary>
public enum SscErrorType
{
    None,
    NotFound,
    ValidationError,
    HttpError,
    Unknown,
    Failed,
    NoError = None,
}
