/*
 * Supplies a Polly resilience pipeline typed to ResponseResult<T> responses.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using Polly;

namespace CalleTro.Matching.Interfaces;

public interface IMatchingResilienceStrategy
{
    ResiliencePipeline<ResponseResult<T>> PipelineForResponseResult<T>();
}
