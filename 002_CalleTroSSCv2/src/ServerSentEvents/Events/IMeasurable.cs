/*
 * Lets an event carry a settable processing start time as a DateTimeOffset.
 */
using System;

namespace CalleTro.SSCv2.ServerSentEvents.Events
{
    public interface IMeasurable
    {
        DateTimeOffset StartProcessingTime { get; set; }
    }
}
