/*
 * Sends a token to the configured auth server as the Authorization header of a GET request and
 * returns that server's response as is. Any exception on the way yields a locally built 401
 * response instead.
 */
using Microsoft.Extensions.Options;
using Serilog;
using System.Net;
using System.Net.Http.Headers;

namespace CalleTro.Auth.Service;

public class AuthService : IAuthService
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IOptions<AuthServerSettings> _options;

    public AuthService(IHttpClientFactory httpClientFactory, IOptions<AuthServerSettings> options)
    {
        _httpClientFactory = httpClientFactory;
        _options = options;
    }

    public async Task<HttpResponseMessage> ValidateToken(string token)
    {
        try
        {
            var client = _httpClientFactory.CreateClient("AuthServer");

            // A token with a space, such as "Basic abc", is parsed as scheme plus credentials. A
            // bare token gets the Bearer scheme.
            client.DefaultRequestHeaders.Authorization = token.Contains(' ')
                ? AuthenticationHeaderValue.Parse(token)
                : new AuthenticationHeaderValue("Bearer", token);
            var url = _options.Value.Url!;

            return await client.GetAsync(url);
        }
        catch (Exception ex)
        {
            // The exception is logged and then swallowed, so callers see only a status code.
            Log.Error(ex, ex.Message);
            return new HttpResponseMessage
            {
                StatusCode = HttpStatusCode.Unauthorized
            };
        }
    }
}
