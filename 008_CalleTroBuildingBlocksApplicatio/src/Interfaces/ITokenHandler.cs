/*
 * Holds a token and answers claim lookups from it by key.
 */
using System.Security.Claims;

namespace CalleTro.BuildingBlocks.Application.Interfaces;

public interface ITokenHandler
{
    string Token { get; set; }

    bool IsTokenNullOrWhiteSpace();

    string GetPropertyFromToken(string key);
}
