/*
 * Request body naming a stored firmware file by its id.
 */
namespace CalleTro.DeviceApiHub.DataAccess.Requests;

public class FirmwareUpdateRequest
{
    public int FirmwareFileId { get; set; }
}
