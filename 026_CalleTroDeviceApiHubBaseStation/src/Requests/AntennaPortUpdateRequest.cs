/*
 * Adds a required RF channel id to the antenna port request.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AntennaPortUpdateRequest : AntennaPortBaseRequest
{
    public required int RfChannelId { get; set; }
}
