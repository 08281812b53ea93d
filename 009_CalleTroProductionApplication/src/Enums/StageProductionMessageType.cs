/*
 * Kinds of change a stage production message can report.
 */
namespace CalleTro.Production.Application.Enums;

public enum StageProductionMessageType
{
    StageProductionListChanged,
    StageProductionDeleted,
    DeviceListChanged
}
