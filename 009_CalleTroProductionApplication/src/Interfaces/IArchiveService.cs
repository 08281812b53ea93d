/*
 * Fetches one archive entry by id as an ArchiveObjectDto, or deletes one by id. Each result is
 * wrapped in a ResponseResult.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;

namespace CalleTro.Production.Application.Interfaces
{
    public interface IArchiveService
    {
        Task<ResponseResult<ArchiveObjectDto>> GetById(int id);
        Task<ResponseResult<int>> DeleteFromArchive(int id);
    }
}
