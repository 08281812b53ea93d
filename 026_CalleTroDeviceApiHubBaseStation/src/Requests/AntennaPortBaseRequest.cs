/*
 * Request body naming one antenna port by its required integer id.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AntennaPortBaseRequest
{
    public required int AntennaPortId { get; set; }
}
