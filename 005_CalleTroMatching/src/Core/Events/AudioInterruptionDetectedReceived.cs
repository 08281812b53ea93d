/*
 * Carries a list of audio interruption results on top of the inherited matching details, with the
 * list kept in a private field behind a property that can only be set at initialization.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Core.Events;

public record AudioInterruptionDetectedReceived : MatchingDetails
{
    /// <summary>
    /// The list can be replaced only through the init accessor, so after construction the reference
    /// is fixed but its contents can still change.
    /// </summary>
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local", Justification = "Needed by MassTransit.Automatonymous as saga state")]
    private readonly List<AudioInterruptionResult> _results;

    /// <inheritdoc cref="AudioInterruptionResult"/>
    public List<AudioInterruptionResult> Results
    {
        get => _results;
        init => _results = value;
    }
}
