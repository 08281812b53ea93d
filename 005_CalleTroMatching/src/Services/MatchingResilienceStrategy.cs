/*
 * Builds a new Polly pipeline on each call. The pipeline retries an operation returning
 * ResponseResult<T> when it throws, returns null, or returns any error type other than None. With
 * three retries and a one-second delay before each, the operation runs at most four times.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using Polly;
using Polly.Retry;

namespace CalleTro.Matching.Services;

public class MatchingResilienceStrategy : IMatchingResilienceStrategy
{
    public ResiliencePipeline<ResponseResult<T>> PipelineForResponseResult<T>()
    {
        return new ResiliencePipelineBuilder<ResponseResult<T>>()
            .AddRetry(new RetryStrategyOptions<ResponseResult<T>>
            {
                ShouldHandle = new PredicateBuilder<ResponseResult<T>>()
                    .Handle<Exception>()
                    .HandleResult(result => result is null || result.ErrorType != ErrorType.None),
                MaxRetryAttempts = 3,
                Delay = TimeSpan.FromSeconds(1)
            })
            .Build();
    }
}
