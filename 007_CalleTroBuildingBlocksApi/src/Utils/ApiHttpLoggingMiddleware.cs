/*
 * Logs each request and response at debug level. The request body is read into memory and replaced
 * with a seekable copy so later handlers can still read it. The response body is captured in a
 * memory stream while the rest of the pipeline runs, logged, then copied to the real stream. Paths
 * listed in LoggerCustomSettings get their request body blanked in the log, and multipart bodies
 * are not read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Api.Settings;
using Microsoft.AspNetCore.Http;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalleTro.BuildingBlocks.Api.Utils;

public class ApiHttpLoggingMiddleware
{
    private readonly ILogger _logger;
    private readonly RequestDelegate _next;
    private readonly IOptions<LoggerCustomSettings> _options;

    public ApiHttpLoggingMiddleware(RequestDelegate next, IOptions<LoggerCustomSettings> options, ILogger<ApiHttpLoggingMiddleware> logger)
    {
        _next = next;
        _logger = logger;
        _options = options;
    }

    public async Task Invoke(HttpContext context)
    {
        var originalBodyStream = context.Response.Body;

        var requestAsText = await GetRequestAsTextAsync(context.Request, _options.Value.SkippedLoggerPaths ?? new List<string>());
        _logger.LogDebug(requestAsText);

        await using var responseBody = new MemoryStream();
        // Downstream writes land in this buffer. The finally block restores the original stream
        // even if the pipeline throws, but in that case nothing from the buffer is copied.
        context.Response.Body = responseBody;

        try
        {
            //Controller
            await _next(context);

            var responseAsText = await GetResponseAsTextAsync(context.Response);
            _logger.LogDebug(responseAsText);

            await responseBody.CopyToAsync(originalBodyStream);
        }
        finally
        {
            context.Response.Body = originalBodyStream;
        }
    }

    private static async Task<string> GetRequestAsTextAsync(HttpRequest request, List<string> listOfUrlsToFilter)
    {
        var bodyAsText = "";
        if (request.ContentType == null || !request.ContentType.Contains("multipart/form-data"))
        {
            var body = await new StreamReader(request.BodyReader.AsStream()).ReadToEndAsync();
            var buffer = Encoding.UTF8.GetBytes(body);
            bodyAsText = Encoding.Default.GetString(buffer);
            var requestBodyStream = new MemoryStream();
            requestBodyStream.Seek(0, SeekOrigin.Begin);
            await requestBodyStream.WriteAsync(buffer, 0, buffer.Length);
            request.Body = requestBodyStream;
            request.Body!.Seek(0, SeekOrigin.Begin);

            // A path is skipped when any configured entry ends with the request path, so the entry
            // "/api/login" matches the path "/login".
            if (listOfUrlsToFilter.Exists(x => x.EndsWith(request.Path)))
                bodyAsText = "";
        }

        return $"[REQUEST]:{request.Method};{request.Scheme};{request.Host}{request.Path};{request.QueryString};{bodyAsText}";
    }

    private static async Task<string> GetResponseAsTextAsync(HttpResponse response)
    {
        // Rewinds the buffered response to read it, then rewinds again so the later CopyToAsync
        // starts from the beginning.
        response.Body.Seek(0, SeekOrigin.Begin);
        var body = await new StreamReader(response.Body).ReadToEndAsync();
        response.Body.Seek(0, SeekOrigin.Begin);

        return $"[RESPONSE]:{response.StatusCode};{body}";
    }
}
