namespace CalleTro.DeviceApiHub.BaseStation.Requests;

/// <summary>
/// Represents a request to update the name of a device site.
/// </summary>
public class DeviceSiteUpdateRequest
{
    /// <inheritdoc cref="Entities.DeviceSite.DeviceName"/>
    public string DeviceName { get; set; } = string.Empty;
}
