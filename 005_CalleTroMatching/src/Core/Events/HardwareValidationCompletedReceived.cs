/*
 * Combines the matching details with MassTransit's routing slip completed contract. The interface
 * is met through explicit backing fields for tracking number, timestamp, duration and variables.
 * The tracking number and variables can only be set at initialization. Timestamp and duration can
 * still be reassigned after the message is built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MassTransit.Courier.Contracts;

namespace CalleTro.Matching.Core.Events;

public record HardwareValidationCompletedReceived : MatchingDetails, RoutingSlipCompleted
{
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local", Justification = "Needed by MassTransit.Automatonymous as saga state")]
    private readonly Guid _trackingNumber;

    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local", Justification = "Needed by MassTransit.Automatonymous as saga state")]
    private DateTime _timestamp;
#pragma warning disable SA1623
    /// <summary>
    /// Duration of completed run.
    /// </summary>
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local", Justification = "Needed by MassTransit.Automatonymous as saga state")]
    private TimeSpan _duration;

    /// <summary>
    /// Starts as an empty dictionary, so a message built without variables still exposes a non-null
    /// collection unless an initializer assigns null.
    /// </summary>
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local", Justification = "Needed by MassTransit.Automatonymous as saga state")]
    private readonly IDictionary<string, object> _variables = new Dictionary<string, object>();
#pragma warning restore SA1623
    /// <summary>
    /// Fixed once the record is created; with-expressions produce a copy that has its own tracking
    /// number.
    /// </summary>
    public Guid TrackingNumber
    {
        get => _trackingNumber;
        init => _trackingNumber = value;
    }

    /// <summary>
    /// Unlike the other members, this setter and Duration's are public and mutable, so holders of
    /// the message can change them later.
    /// </summary>
    public DateTime Timestamp { get => _timestamp; set => _timestamp = value; }

    public TimeSpan Duration { get => _duration; set => _duration = value; }

    public IDictionary<string, object> Variables { get => _variables; init => _variables = value; }
}
