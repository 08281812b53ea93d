/*
 * Loads a JSON list of sequencer items from the file processor's stream on first use and caches it
 * for lookup by method name and for the subscription list. Both public methods load only while the
 * cache is empty. A missing or empty stream leaves the cache empty, so the stream is read again on
 * the next call.
 */
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using CalleTro.SSCv2.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.Services;

internal class CommunicationSequencer(IFileProcessor fileProcessor) : ICommunicationSequencer
{
    private List<SequencerItem> _sequencerItems = [];

    public async Task<SequencerItem?> GetSequencerItem(string methodName)
    {
        if(_sequencerItems.Count == 0)
        {
            var itemsFromFile = await GetFromFile();
            _sequencerItems = itemsFromFile ?? [];
        }

        // The match ignores case and skips items without a method name. The first match wins, and
        // null is returned if none match.
        return _sequencerItems.Find(x => x.MethodName != null && x.MethodName.Equals(methodName, StringComparison.InvariantCultureIgnoreCase));
    }

    public async Task<IEnumerable<string>> GetSubscriptionList()
    {
        if(_sequencerItems.Count == 0)
        {
            var itemsFromFile = await GetFromFile();
            _sequencerItems = itemsFromFile ?? [];
        }

        // Flattens the requests of subscribable items in file order and keeps duplicates.
        return _sequencerItems
            .Where(x => x is { IsSubscribable: true, Requests: not null })
            .SelectMany(x => x.Requests ?? []);
    }

    private async Task<List<SequencerItem>?> GetFromFile()
    {
        var sequencerStream = fileProcessor.GetStream();

        try
        {
            // An empty stream returns null and is never passed to the deserializer.
            return sequencerStream == null || sequencerStream.Length == 0
                ? null
                : await JsonSerializer.DeserializeAsync<List<SequencerItem>>(sequencerStream);
        }
        finally
        {
            // Disposes the stream even if deserialization throws.
            if (sequencerStream != null)
            {
                await sequencerStream.DisposeAsync();
            }
        }
    }
}
