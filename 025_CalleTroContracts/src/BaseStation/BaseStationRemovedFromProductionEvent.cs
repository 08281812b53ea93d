/*
 * A positional record with value equality and init-only properties BaseStationId and productionId.
 */
namespace CalleTro.Contracts.BaseStation;

public record BaseStationRemovedFromProductionEvent(int BaseStationId, int productionId);
