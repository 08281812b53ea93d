/*
 * Reports the status and message of one matching process, keyed by its process uid.
 */
using System;

namespace CalleTro.Matching.Contracts.Responses;

public record MatchingStateResponse(
    string Status,
    string Message,
    Guid ProcessUid);
