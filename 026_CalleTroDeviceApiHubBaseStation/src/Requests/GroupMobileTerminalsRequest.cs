/*
 * Groups mobile terminals on a base station under one lead terminal, all given by id.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class GroupMobileTerminalsRequest
{
    public required int BaseStationId { get; set; }

    public required int LeadMtId { get; set; }

    public required List<int> MtIds { get; set; } = new List<int>();
}
