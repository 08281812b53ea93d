/*
 * An event record that adds nothing to the GetMatchingStatus request it extends.
 */
using CalleTro.Matching.Contracts.Requests;

namespace CalleTro.Matching.Core.Events;

public record GetMatchingStatusReceived : GetMatchingStatus;
