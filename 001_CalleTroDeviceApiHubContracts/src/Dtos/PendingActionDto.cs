/*
 * Number of configuration actions the device has not applied yet.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class PendingActionDto
{
    public int NumPendingActions { get; set; }
    public bool SeamlessConfigurationSupported { get; set; }
}
