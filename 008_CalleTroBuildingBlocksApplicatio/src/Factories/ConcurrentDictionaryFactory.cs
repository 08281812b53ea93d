/*
 * Creates thread-safe dictionaries behind the IConcurrentDictionary interface, so callers can
 * substitute doubles through the factory.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.BuildingBlocks.Application.Factories;

public interface IConcurrentDictionaryFactory
{
    IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>() where TKey : notnull;
}

public class ConcurrentDictionaryFactory : IConcurrentDictionaryFactory
{
    /// <summary>
    /// Each call returns a new empty dictionary.
    /// </summary>
    public IConcurrentDictionary<TKey, TValue> Create<TKey, TValue>() where TKey : notnull => new ConcurrentDictionary<TKey, TValue>();
}
