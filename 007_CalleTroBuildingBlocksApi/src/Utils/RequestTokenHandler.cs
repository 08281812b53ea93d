/*
 * Copies the raw Authorization header value into the ITokenHandler injected for each request, then
 * continues the pipeline; without the header the token becomes an empty string.
 */
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Application.Interfaces;
using Microsoft.AspNetCore.Http;

namespace CalleTro.BuildingBlocks.Api.Utils;

public class RequestTokenHandler
{
    private readonly RequestDelegate _next;

    public RequestTokenHandler(RequestDelegate next)
    {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context, ITokenHandler tokenHandler)
    {
        tokenHandler.Token = context.Request.Headers.TryGetValue("Authorization", out var token) ? token.ToString() : string.Empty;
        await _next(context);
    }
}
