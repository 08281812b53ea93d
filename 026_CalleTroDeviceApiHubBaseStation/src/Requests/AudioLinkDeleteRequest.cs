/*
 * Request body identifying the audio link to delete by its id.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AudioLinkDeleteRequest
{
    public required int AudioLinkId { get; set; }
}
