/*
 * Request body with an optional IP address for querying authentication state.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AuthenticationStateRequest
{
    public string? IpAddress { get; set; }
}
