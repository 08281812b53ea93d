/*
 * RF restrictions of a device: the frequency ranges it may use. The list is filled by the
 * converter from the device's "allowedFreq", not by the serializer.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class RfRestrictionsDto
{
    public List<AllowedFrequency> AllowedFreq { get; private set; } = [];
}
