/*
 * Describes an in-memory data set held as a concurrent dictionary keyed by int, with load, save,
 * update and remove operations.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.BuildingBlocks.Application.Interfaces;

public interface IDataBase<T> where T: class
{
    IConcurrentDictionary<int, T> Collection { get; }

    void LoadDataCollection();

    Task SaveDataCollection();

    Task<bool> UpdateCollection(T item);

    Task<bool> RemoveFromCollection(T item);
}
