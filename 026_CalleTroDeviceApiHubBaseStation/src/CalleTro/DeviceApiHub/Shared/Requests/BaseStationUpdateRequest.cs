/*
 * Request body carrying an optional new IP address and production id.
 */
namespace CalleTro.DeviceApiHub.Shared.Requests
{
    public class BaseStationUpdateRequest
    {
        public string? IpAddress { get; set; }
        public int? ProductionId { get; set; }
    }
}
