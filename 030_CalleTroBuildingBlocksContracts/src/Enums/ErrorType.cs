namespace CalleTro.BuildingBlocks.Contracts.Enums;

/// <summary>
/// Kind of a response result. Callers name "no error" as None, NoError, Success and Ok, and an error
/// of the HTTP call as HttpError or InternalError: each set of names shares one value.
/// </summary>
public enum ErrorType
{
    None = 0,
    NoError = None,
    Success = None,
    Ok = None,
    NotFound,
    ValidationError,
    BusinessError,
    AuthorizationError,
    BadRequest,
    HttpError,
    InternalError = HttpError,
    HttpRequestException,
    ExceptionError,
    DeviceMustBeOnline,
    BaseStationIdIsRequired
}
