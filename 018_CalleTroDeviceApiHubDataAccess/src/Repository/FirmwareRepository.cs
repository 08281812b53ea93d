/*
 * Stores firmware file metadata in a LiteDB database whose connection string comes from the
 * firmware file options. The constructor runs schema migrations before any other call, so the
 * database is up to date once the repository exists. Each method opens its own LiteDatabase and
 * disposes it on return, so no connection is held between calls. The Task-returning methods do
 * their work synchronously and hand back already completed tasks.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.DataAccess.FirmwareMigrations;
using CalleTro.DeviceApiHub.Shared;
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.DataAccess.Repository
{
    public class FirmwareRepository : IFirmwareRepository
    {
        private readonly IFirmwareFileOptions _firmwareFileOptions;
        private readonly IDbMigrator _dbMigrator;

        public FirmwareRepository(IFirmwareFileOptions firmwareFileOptions, IDbMigrator dbMigrator)
        {
            _firmwareFileOptions = firmwareFileOptions;
            _dbMigrator = dbMigrator;
            // An exception thrown by the migration escapes the constructor, so the repository is
            // never created against an unmigrated database.
            Migrate();
        }

        private void Migrate()
        {
            using var litedatabase = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            // Migrations are discovered in the assembly that contains InitialMigration.
            var assembly = System.Reflection.Assembly.GetAssembly(typeof(InitialMigration)) ??
                throw new ArgumentException("Assembly could not be found");
            _dbMigrator.Migrate(litedatabase, assembly);
        }

        public Task<int> AddFirmwareFile(FirmwareFileInfoDto firmwareFileInfo)
        {
            using var db = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            var col = db.GetCollection<FirmwareFileInfoDto>();
            col.Insert(firmwareFileInfo);
            col.EnsureIndex(x => x.Id);
            // The Id is read after Insert, so the caller gets the value as stored, including one
            // assigned during the insert.
            return Task.FromResult(firmwareFileInfo.Id);

        }

        public Task<bool> DeleteFirmwareFile(int firmwareFileId)
        {
            using var db = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            // Delete yields false when no document has that id.
            var result = db.GetCollection<FirmwareFileInfoDto>().Delete(firmwareFileId);
            return Task.FromResult(result);
        }

        public Task<List<FirmwareFileInfoDto>> GetFirmwareFiles()
        {
            using var db = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            var result = db.GetCollection<FirmwareFileInfoDto>().Query().ToList();
            return Task.FromResult(result);
        }

        public async Task<FirmwareFileInfoDto> GetFirmwareFile(int firmwareFileId)
        {
            using var database = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            // FindById yields null when no document has that id.
            return await Task.FromResult(database.GetCollection<FirmwareFileInfoDto>().FindById(firmwareFileId));

        }

        public async Task<FirmwareFileInfoDto> GetFirmwareFileByFileName(string firmwareFileName)
        {
            using var database = new LiteDB.LiteDatabase(_firmwareFileOptions.GetConnectionString());
            // Matches the filename exactly; if several documents share it, only one is returned,
            // and null if none do.
            return await Task.FromResult(database.GetCollection<FirmwareFileInfoDto>().FindOne(x => x.Filename == firmwareFileName));
        }
    }
}
