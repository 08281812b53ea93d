/*
 * Builds Polly pipelines for device HTTP calls. The three methods build the same pipeline: a
 * single fallback strategy that turns any exception or a null result into a synthetic 503
 * response. That response's body is a serialized failure result with the key
 * "api_error_bat_not_responding". Each call builds a new pipeline. No retry or timeout strategy is
 * added, so a caller gets either the real response or the fallback. Error status codes from the
 * device pass through unchanged, because only exceptions and null are handled.
 */
using System.Net;
using System.Text.Json;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using Polly.Fallback;
using Polly;
using System.Net.Http;

namespace CalleTro.SSCv2.Strategies;

/// <summary>
/// Defines a strategy for creating pipelines that manage Device requests with fallback mechanisms.
/// </summary>
public class DeviceResilienceStrategy : IDeviceResilienceStrategy
{
    /// <summary>
    /// Creates a pipeline with a fallback mechanism.
    /// </summary>
    /// <returns>A configured Polly HttpResponseMessage resilience pipeline.</returns>
    public ResiliencePipeline<HttpResponseMessage> PipelineForSendAsync()
    {
        // Example: a send that throws HttpRequestException comes out as a 503 with the failure
        // JSON body, while a 404 returned by the device comes through as a 404.
        return new ResiliencePipelineBuilder<HttpResponseMessage>()
            .AddFallback(
                new FallbackStrategyOptions<HttpResponseMessage>
                {
                    ShouldHandle = new PredicateBuilder<HttpResponseMessage>()
                        .Handle<Exception>()
                        .HandleResult(result => result == null),
                    FallbackAction = _ =>
                    {
                        // StringContent labels the body text/plain, not application/json, although
                        // it holds JSON.
                        return Outcome.FromResultAsValueTask(new HttpResponseMessage
                        {
                            StatusCode = HttpStatusCode.ServiceUnavailable,
                            Content = new StringContent(JsonSerializer.Serialize(SscResponseResult.Fail<bool>("api_error_bat_not_responding"))),
                        });
                    },
                })
            .Build();
    }

    /// <summary>
    /// Creates a pipeline with a fallback mechanism.
    /// </summary>
    /// <returns>A configured Polly HttpResponseMessage resilience pipeline.</returns>
    public ResiliencePipeline<HttpResponseMessage> PipelineForGetAsync()
    {
        // Same configuration as PipelineForSendAsync; changing one pipeline does not change the
        // others.
        return new ResiliencePipelineBuilder<HttpResponseMessage>()
            .AddFallback(
                new FallbackStrategyOptions<HttpResponseMessage>
                {
                    ShouldHandle = new PredicateBuilder<HttpResponseMessage>()
                        .Handle<Exception>()
                        .HandleResult(result => result == null),
                    FallbackAction = _ =>
                    {
                        // A new response is created on each fallback, so each caller owns its own
                        // instance.
                        return Outcome.FromResultAsValueTask(new HttpResponseMessage
                        {
                            StatusCode = HttpStatusCode.ServiceUnavailable,
                            Content = new StringContent(JsonSerializer.Serialize(SscResponseResult.Fail<bool>("api_error_bat_not_responding"))),
                        });
                    },
                })
            .Build();
    }

    /// <summary>
    /// Creates a pipeline with a fallback mechanism.
    /// </summary>
    /// <returns>A configured Polly HttpResponseMessage resilience pipeline.</returns>
    public ResiliencePipeline<HttpResponseMessage> PipelineForHealthChecks()
    {
        // Same fallback again: exceptions and null results become the 503 failure response, and
        // any other status passes through.
        return new ResiliencePipelineBuilder<HttpResponseMessage>()
            .AddFallback(
                new FallbackStrategyOptions<HttpResponseMessage>
                {
                    ShouldHandle = new PredicateBuilder<HttpResponseMessage>()
                        .Handle<Exception>()
                        .HandleResult(result => result == null),
                    FallbackAction = _ =>
                    {
                        return Outcome.FromResultAsValueTask(new HttpResponseMessage
                        {
                            StatusCode = HttpStatusCode.ServiceUnavailable,
                            Content = new StringContent(JsonSerializer.Serialize(SscResponseResult.Fail<bool>("api_error_bat_not_responding"))),
                        });
                    },
                })
            .Build();
    }
}
