/*
 * Describes a firmware file by integer Id, filename and an IsManually flag.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class FirmwareFileInfoDto
{
    public int Id { get; set; }
    public string Filename { get; set; }

    public bool IsManually { get; set; }

}
