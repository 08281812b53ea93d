/*
 * Device kinds; BaseStation is 0, the value an unset field takes.
 */
namespace CalleTro.BuildingBlocks.Contracts.Enums;

public enum DeviceModel
{
    BaseStation,
    MobileSet
}
