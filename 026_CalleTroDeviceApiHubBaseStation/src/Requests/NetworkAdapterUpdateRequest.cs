/*
 * Network adapter update; AutoDiscovery starts as false rather than null, so it reads false when
 * omitted.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests
{
    public class NetworkAdapterUpdateRequest
    {        
        public bool? AutoDiscovery { get; set; } = false;
        public string? Method { get; set; }
        public string? Address { get; set; }
    }
}
