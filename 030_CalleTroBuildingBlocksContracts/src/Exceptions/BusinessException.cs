namespace CalleTro.BuildingBlocks.Contracts.Exceptions;

/// <summary>
/// A rule of the business was broken: Code is the error key the client shows, Props the values the
/// key's text needs (if any).
/// </summary>
public class BusinessException : Exception
{
    public BusinessException(string code, string message, object? props = null) : base(message)
    {
        Code = code;
        Props = props;
    }

    public string Code { get; }

    public object? Props { get; }
}
