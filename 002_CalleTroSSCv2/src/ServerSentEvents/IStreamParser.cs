/*
 * Reads a stream into server-sent events, yielded one at a time as an async sequence, and takes a
 * cancellation token.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CalleTro.SSCv2.ServerSentEvents.Events;


namespace CalleTro.SSCv2.ServerSentEvents
{
    public interface IStreamParser
    {
        IAsyncEnumerable<BaseServerSentEvent> ParseAsync(Stream stream, CancellationToken token);
    }
}
