/*
 * Operations on stage productions: finding a free name, creating, changing the name and icon,
 * changing state, deleting, assigning a mobile terminal, stopping running productions and storing
 * device mappings.
 */
using CalleTro.Production.Application.Dtos;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Interfaces
{
    public interface IProductionService
    {
        Task<string> GetStageProductionAvailableName(string name);
        Task<ResponseResult<StageProductionDto>> CreateProductionAsync(string name, string icon);
        Task<ResponseResult<StageProductionDto>> UpdateProductionNameAndIconAsync(StageProductionDto production);
        Task<ResponseResult<bool>> UpdateProductionStateAsync(int productionId, string? state);
        Task<ResponseResult<StageProductionDto>> DeleteProductionAsync(int productionId);
        Task<ResponseResult<StageProductionDto>> AssignMobileTerminalToProduction(int productionId,
            int bsId, int mtId);
        /// <summary>
        /// sendNotification defaults to false, so callers that leave it out ask for no
        /// notification.
        /// </summary>
        Task<List<int>> StopRunningProductions(bool sendNotification = false);
         Task<ResponseResult<bool>> UpdateMappedDevice(int productionId, List<MappedDevice> mappedDevice);
    }
}
