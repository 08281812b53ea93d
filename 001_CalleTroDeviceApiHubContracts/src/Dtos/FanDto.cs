/*
 * Carries one fan's state as free text, null until assigned.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class FanDto
{
    public string State { get; set; }
}
