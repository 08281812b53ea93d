/*
 * Holds one bearer token and the claims parsed from it, keyed by claim type, and returns claim
 * values by key.
 */
using System.Security.Claims;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.BuildingBlocks.Application.ExternalServices;

public class TokenHandler : ITokenHandler
{
    private readonly IJwtSecurityTokenHandlerWrapper _handler;
    private string? _token;

    public TokenHandler(IJwtSecurityTokenHandlerWrapper handler)
    {
        _handler = handler;
    }

    public Dictionary<string, Claim> Claims { get; set; } = new();

    public string? Token
    {
        get => _token;
        set
        {
            _token = value;
            // Clearing Claims first means a null or blank token leaves no claims from the previous
            // token.
            Claims = new();

            if (!IsTokenNullOrWhiteSpace())
            {
                // A malformed token throws here, after _token and an empty Claims have already
                // been set.
                var jwtToken = _handler.ReadJwtToken(_token ?? string.Empty);
                // Duplicate claim types keep only their first claim; two role claims give one
                // entry.
                Claims = jwtToken.Claims.GroupBy(x => x.Type).ToDictionary(g => g.Key, g => g.First());
            }
        }
    }

    public bool IsTokenNullOrWhiteSpace()
    {
        return string.IsNullOrWhiteSpace(Token);
    }

    public string GetPropertyFromToken(string key)
    {
        // A null key or unknown claim type yields an empty string, not null.
        return key != null && Claims.TryGetValue(key, out var claim) ? claim.Value : string.Empty;
    }
}
