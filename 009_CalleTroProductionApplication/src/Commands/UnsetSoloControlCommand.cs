/*
 * A request that carries only a production id, for clearing solo control. Its result type is a
 * nullable bool, so the response can hold true, false or no value.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Production.Application.Interfaces;
using MediatR;

namespace CalleTro.Production.Application.Commands
{
    public class UnsetSoloControlCommand : IRequestWrapper<bool?>
    {
        public int ProductionId { get; }

        public UnsetSoloControlCommand(int productionId)
        {
            ProductionId = productionId;
        }
    }

}
