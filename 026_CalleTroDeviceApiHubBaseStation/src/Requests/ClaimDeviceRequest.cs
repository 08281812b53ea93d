/*
 * Authentication request plus an optional password, used to claim a device.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class ClaimDeviceRequest : AuthenticationStateRequest
{
    public string? Password { get; set; }
}
