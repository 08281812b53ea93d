/*
 * One stored entry linking a base station and device serial to a production, with production and
 * device states, an optional error code and usage mark.
 */
namespace CalleTro.DeviceApiHub.Shared.State;

public class ProductionSync
{
    public int Id { get; set; }
    public int BaseStationId { get; set; }
    public string DeviceId { get; set; }
    public int ProductionId { get; set; }
    public BuildingBlocks.Contracts.Enums.ProductionState ProductionState { get; set; }
    public BuildingBlocks.Contracts.Enums.DeviceStateInProduction DeviceStateInProduction { get; set; }
    public string? ErrorCode { get;  set; }
    public bool? DeviceInUseMark { get; set; }
    
}
