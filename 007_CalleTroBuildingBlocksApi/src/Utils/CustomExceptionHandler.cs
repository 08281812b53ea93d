/*
 * Middleware that wraps the rest of the pipeline and turns exceptions into JSON responses. A
 * BusinessException becomes a 400 with a validation-style ResponseResult carrying its code and,
 * when present, its props. Any other exception is logged through Serilog and answered with a 500
 * and a generic message.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Contracts.Exceptions;
using CalleTro.BuildingBlocks.Contracts.Responses;
using Microsoft.AspNetCore.Http;
using Serilog;

namespace CalleTro.BuildingBlocks.Api.Utils;

public class CustomExceptionHandler
{
    private readonly RequestDelegate _next;
    private readonly ILogger _logger;

    public CustomExceptionHandler(RequestDelegate next, ILogger logger)
    {
        _next = next;
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        try
        {
            await _next(context);
        }
        catch (BusinessException businessException)
        {
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = 400;
            if (businessException.Props != null)
                await context.Response.WriteAsJsonAsync(ResponseResult.ValidationErrorWithProps(false, businessException.Code, businessException.Props));
            else
            {
                // Without props, the result is serialized with System.Text.Json and copied to the
                // body as raw UTF-8 bytes rather than written through WriteAsJsonAsync.
                await using var memoryStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(ResponseResult.ValidationError(false, businessException.Code))));
                await memoryStream.CopyToAsync(context.Response.Body);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, ex.Message);
            await HandleExceptionAsync(HttpStatusCode.InternalServerError, context, ex);
        }
    }

    private static Task HandleExceptionAsync(HttpStatusCode statusCode, HttpContext context, Exception exception)
    {
        context.Response.ContentType = "application/json";
        context.Response.StatusCode = (int)statusCode;
        // The exception details are not sent to the client; only a fixed message is written.
        return context.Response.WriteAsJsonAsync(new { message = "An unexpected error occurred." });
    }
}
