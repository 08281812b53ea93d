using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Dtos;

/// <summary>
/// Production data returned to callers, built by MapToStageProductionDto from a StageProduction.
/// </summary>
public class StageProductionDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string? Icon { get; set; }
    public ProductionState ProductionState { get; set; }
    /// <summary>
    /// Starts as an empty list, so Devices is null only if a caller sets it to null.
    /// </summary>
    public IReadOnlyList<MappedDevice> Devices { get; set; } = new List<MappedDevice>();
    public bool SoloControl { get; set; }
    public DateTime Created { get; set; }
    public DateTime Modified { get; set; }
}
