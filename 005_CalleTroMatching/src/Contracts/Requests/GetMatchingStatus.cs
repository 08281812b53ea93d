/*
 * Request that carries a single process id, settable only at initialization.
 */
using System;

namespace CalleTro.Matching.Contracts.Requests;

public record GetMatchingStatus
{
    public Guid ProcessId { get; init; }
}
