/*
 * Splits a byte stream into messages separated by a blank line and lazily yields one typed event
 * for each complete message as data arrives. ParseAsync reads through a PipeReader, and
 * TryParseMessage cuts each message off the front of the buffer. MessageCreator turns the
 * message's UTF-8 text into a result, and the factory built in the constructor maps that result to
 * an event.
 */
using System.Buffers;
using System.IO.Pipelines;
using System.Runtime.CompilerServices;
using System.Text;
using CalleTro.SSCv2.ServerSentEvents.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.ServerSentEvents;

public class StreamParser : IStreamParser
{
    private readonly ServerSentEventFactory _serverSentEventFactory;

    public StreamParser(ILoggerFactory loggerFactory, IDateProvider dateProvider)
    {
        _serverSentEventFactory = new ServerSentEventFactory(dateProvider, loggerFactory.CreateLogger<ServerSentEventFactory>());
    }

    /// <summary>
    /// The try/finally completes the reader however enumeration ends: normal completion, the caller
    /// stopping early, the token cancelling ReadAsync, or the factory throwing.
    /// </summary>
    public async IAsyncEnumerable<BaseServerSentEvent> ParseAsync(Stream stream, [EnumeratorCancellation] CancellationToken token)
    {
        PipeReader reader = PipeReader.Create(stream);

        ReadOnlySequence<byte> buffer = default;
        try
        {
            while (!token.IsCancellationRequested)
            {
                var readResult = await reader.ReadAsync(token);
                buffer = readResult.Buffer;
                // Taken once per read, so every event cut from the same chunk shares the same
                // StartProcessingTime.
                var startTime = DateTimeOffset.Now;
                while (TryParseMessage(ref buffer, out var message))
                {
                    var result = MessageCreator.CreateMessageResult(Encoding.UTF8.GetString(message).AsSpan());
                    if (!result.IsComplete)
                    {
                        // An incomplete result is dropped, but its bytes were already sliced off
                        // the buffer, so it is never parsed again.
                        continue;
                    }
                    
                    var @event = _serverSentEventFactory.CreateEvent(result);
                    @event.StartProcessingTime = startTime;
                    yield return @event;
                }

                // Marks everything before the unparsed tail as consumed and the whole buffer as
                // examined, so the next ReadAsync waits for new bytes instead of returning the
                // same partial message; e.g. "a\n\nb" yields "a" and keeps "b" for the next read.
                reader.AdvanceTo(buffer.Start, buffer.End);
                // Drops the reference because the memory behind it may be reused once AdvanceTo
                // has run.
                buffer = default;

                if (readResult.IsCompleted)
                {
                    break;
                }
            }
        }
        finally
        {
            await reader.CompleteAsync();
        }
    }

    /// <summary>
    /// Only an LF LF pair ends a message, and the message excludes it. On success, buffer is
    /// narrowed to just past the delimiter; on failure, buffer is left unchanged.
    /// </summary>
    private static bool TryParseMessage(ref ReadOnlySequence<byte> buffer, out ReadOnlySequence<byte> message)
    {
        byte[] delimiter = [(byte)'\n', (byte)'\n'];
        var sequenceReader = new SequenceReader<byte>(buffer);

        if (sequenceReader.TryReadTo(out message, delimiter, advancePastDelimiter: true))
        {
            buffer = buffer.Slice(sequenceReader.Position);
            return true;
        }

        message = default;
        return false;
    }
}
