using System.Net;
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.BuildingBlocks.Contracts.Responses;

/// <summary>
/// Factory of the response results: success, failure, not-found, validation and HTTP error cases.
/// BaseController turns a result into the HTTP status that its ErrorType and HttpError give.
/// </summary>
public static class ResponseResult
{
    public static ResponseResult<T> Ok<T>(T data, string message = "")
        => new(data, message);

    public static ResponseResult<T> Fail<T>(string message)
        => new(default, message, ErrorType.BusinessError);

    public static ResponseResult<T> NotFound<T>(string message)
        => new(default, message, ErrorType.NotFound);

    public static ResponseResult<T> NotFoundWithProps<T>(string message, object props)
        => new(default, message, ErrorType.NotFound) { Props = props };

    public static ResponseResult<T> ValidationError<T>(string message)
        => new(default, message, ErrorType.ValidationError);

    public static ResponseResult<T> ValidationError<T>(T data, string message)
        => new(data, message, ErrorType.ValidationError);

    public static ResponseResult<T> ValidationErrorWithProps<T>(T data, string message, object props)
        => new(data, message, ErrorType.ValidationError) { Props = props };

    public static ResponseResult<T> HttpError<T>(string message, int? httpError = null)
        => new(default, message, ErrorType.HttpError, httpError ?? (int)HttpStatusCode.InternalServerError);

    public static ResponseResult<T> HttpError<T>(string message, HttpStatusCode statusCode)
        => HttpError<T>(message, (int)statusCode);

    public static ResponseResult<T> MapResponse<T>(ErrorType errorType, string message, int? httpError, T data = default)
        => new(data, message, errorType, httpError);

    /// <summary>
    /// Maps a result whose error kind is another layer's enum (the device protocol's SscErrorType) by
    /// member name; a name ErrorType lacks (Failed, Unknown) becomes BusinessError, as Fail gives.
    /// </summary>
    public static ResponseResult<T> MapResponse<T>(Enum errorType, string message, int? httpError, T data = default)
        => MapResponse(Enum.TryParse<ErrorType>(errorType.ToString(), out var mapped) ? mapped : ErrorType.BusinessError,
            message, httpError, data);
}

public class ResponseResult<T> : IResponseResult
{
    public ResponseResult(T data, string message, ErrorType errorType = ErrorType.None, int? httpError = null)
    {
        Data = data;
        Message = message;
        ErrorType = errorType;
        HttpError = httpError;
    }

    public T Data { get; set; }

    public string Message { get; set; }

    public ErrorType ErrorType { get; set; }

    public int? HttpError { get; set; }

    public object? Props { get; set; }

    public int GetHttpError() => HttpError ?? 0;
}

public interface IResponseResult
{
    string Message { get; set; }

    ErrorType ErrorType { get; set; }

    int? HttpError { get; }

    int GetHttpError();
}
