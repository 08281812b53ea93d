/*
 * Two memberless records whose type alone tells a finished push from a finished pull.
 */
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Core.Events;

namespace CalleTro.Matching.Core.Events;

public record PushingConfigurationCompletedReceived : MatchingConfigurationCompleted;

public record PullingConfigurationCompletedReceived : MatchingConfigurationCompleted;
