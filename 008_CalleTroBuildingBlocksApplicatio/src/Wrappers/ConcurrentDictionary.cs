/*
 * Wraps the framework ConcurrentDictionary behind an interface exposing only add-or-update,
 * lookup, removal, indexer, keys, values and count, so consumers can be given test doubles.
 */
using System.Collections.Concurrent;

namespace CalleTro.BuildingBlocks.Application.Wrappers;

public interface IConcurrentDictionary<TKey, TValue>
{
    TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory);

    bool TryGetValue(TKey key, out TValue value);

    bool Remove(TKey key, out TValue value);

    ICollection<TKey> Keys { get; }

    ICollection<TValue> Values { get; }

    TValue this[TKey index] { get; }

    int Count { get; }
}

public class ConcurrentDictionary<TKey, TValue> : IConcurrentDictionary<TKey, TValue> where TKey : notnull
{
    private readonly System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> _dictionary = new();

    public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
    {
        // An absent key stores addValue; otherwise updateValueFactory gets the key and current
        // value, and it may run more than once under contention.
        return _dictionary.AddOrUpdate(key, addValue, updateValueFactory);
    }

    public bool Remove(TKey key, out TValue value)
    {
        return _dictionary.Remove(key, out value);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for a missing key; TryGetValue suits lookups where
    /// absence is expected.
    /// </summary>
    public TValue this[TKey index] => _dictionary[index];

    /// <summary>
    /// Keys and Values return snapshots taken at the time of the call, not live views.
    /// </summary>
    public ICollection<TKey> Keys => _dictionary.Keys;

    public ICollection<TValue> Values => _dictionary.Values;

    public int Count => _dictionary.Count;
}
