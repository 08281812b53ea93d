/*
 * Supplies three Polly resilience pipelines over HttpResponseMessage, one each for sends, GET
 * requests and health checks.
 */
using Polly;
using System.Net.Http;

namespace CalleTro.SSCv2.Interfaces
{
    public interface IDeviceResilienceStrategy
    {
        ResiliencePipeline<HttpResponseMessage> PipelineForSendAsync();

        ResiliencePipeline<HttpResponseMessage> PipelineForGetAsync();

        ResiliencePipeline<HttpResponseMessage> PipelineForHealthChecks();
    }
}
