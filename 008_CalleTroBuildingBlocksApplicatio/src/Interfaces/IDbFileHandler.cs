/*
 * Abstracts reading LiteDB collections as typed entities or raw BSON documents, and writing
 * through a caller-supplied action.
 */
namespace CalleTro.BuildingBlocks.Application.Interfaces;

public interface IDbFileHandler
{
    IEnumerable<TEntity> LoadLiteDatabase<TEntity>();

    IEnumerable<LiteDB.BsonDocument> LoadLiteDatabase(string nameOfCollection);

    bool SaveLiteDatabase(Action<LiteDB.LiteDatabase> dataCollectionAction);
}
