/*
 * Stores credential entities in a LiteDB file. Every call opens a fresh LiteDatabase from the
 * configured connection string and disposes it before returning. The constructor runs the injected
 * migrator once, so an instance's database is migrated before its first query. All methods work
 * synchronously and return already completed tasks.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Repository.Entities;
using LiteDB;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Repository;

internal class CredentialRepository : ICredentialRepository
{
    private readonly ICredentialOption _credentialOption;
    private readonly IDbMigrator _dbMigrator;
    public CredentialRepository(ICredentialOption credentialOption, IDbMigrator dbMigrator)
    {
        _credentialOption = credentialOption;
        _dbMigrator = dbMigrator;
        // Runs inside the constructor, so the database is migrated before any method on this
        // instance can query it.
        Migrate();
    }

    private void Migrate()
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        _dbMigrator.Migrate(db);
    }

    public Task<List<CredentialEntity>> GetCredentials()
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        var credentials = db.GetCollection<CredentialEntity>().Query().ToList();
        return Task.FromResult(credentials);
    }

    public Task<CredentialEntity> GetCredentialById(int id)
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        // FindOne returns null when no credential has this id.
        var credential = db.GetCollection<CredentialEntity>().FindOne(x => x.Id == id);
        return Task.FromResult(credential);
    }

    public Task<CredentialEntity> GetCredentialByDeviceSerial(string serial)
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        // Returns null when no credential matches the serial; serials are compared exactly.
        var credential = db.GetCollection<CredentialEntity>().FindOne(x => x.Serial == serial);
        return Task.FromResult(credential);
    }

    public Task<CredentialEntity> AddCredential(CredentialEntity credential)
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        var id = db.GetCollection<CredentialEntity>().Insert(credential);
        // With an int Id left at 0, LiteDB assigns an auto-incremented id on Insert. The returned
        // BsonValue is cast back onto the entity, so the caller gets the new id.
        credential.Id = (int)id;

        return Task.FromResult(credential);
    }

    public Task<int> DeleteCredential(int id)
    {
        using var db = new LiteDatabase(_credentialOption.GetConnectionString());
        var collection = db.GetCollection<CredentialEntity>();
        var credential = Task.FromResult(collection.FindOne(x => x.Id == id));
        if (credential == null) return Task.FromResult(-1);

        // Delete reports whether a document was removed. The method returns the id on success and
        // -1 otherwise.
        return Task.FromResult(collection.Delete(id) ? id : -1);
    }
}
