/*
 * Maps StageProduction entities to StageProductionDto, copying each field one to one and taking
 * the devices from GetMappedDevices.
 */
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Extensions;

public static class StageProductionExtensions
{
    public static StageProductionDto MapToStageProductionDto(this StageProduction production)
    {
        return new StageProductionDto
        {
            Id = production.Id,
            Name = production.Name,
            Icon = production.Icon,
            ProductionState = production.ProductionState,
            Devices = production.GetMappedDevices(),
            SoloControl = production.SoloControl,
            Created = production.Created,
            Modified = production.Modified
        };
    }

    public static IEnumerable<StageProductionDto> MapToStageProductionsDto(this IEnumerable<StageProduction> productions)
    {
        // ToList runs the mapping immediately, so later changes to the source sequence do not
        // change the returned list.
        return productions.Select(production => production.MapToStageProductionDto()).ToList();
    }
}
