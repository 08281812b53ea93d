/*
 * Declares the token check, which returns the raw HTTP response.
 */
namespace CalleTro.Auth.Service;

public interface IAuthService
{
    Task<HttpResponseMessage> ValidateToken(string token);
}
