/*
 * Puts JwtSecurityTokenHandler.ReadJwtToken behind an interface so token parsing can be replaced
 * in tests.
 */
using System.IdentityModel.Tokens.Jwt;

namespace CalleTro.BuildingBlocks.Application.Wrappers;

public interface IJwtSecurityTokenHandlerWrapper
{
    JwtSecurityToken ReadJwtToken(string token);
}

public class JwtSecurityTokenHandlerWrapper : IJwtSecurityTokenHandlerWrapper
{
    private readonly JwtSecurityTokenHandler _handler;

    public JwtSecurityTokenHandlerWrapper()
    {
        _handler = new JwtSecurityTokenHandler();
    }

    public JwtSecurityToken ReadJwtToken(string token)
    {
        // Parses without validating signature, lifetime or issuer; a malformed string throws.
        return _handler.ReadJwtToken(token);
    }
}
