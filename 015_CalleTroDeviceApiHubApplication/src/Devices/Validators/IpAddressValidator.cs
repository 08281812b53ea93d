/*
 * Accepts an IPv4 address only as four dot-separated parts that each parse as a byte, rejecting
 * null, blank and 0.0.0.0.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;

namespace CalleTro.DeviceApiHub.Application.Devices.Validators;

public class IpAddressValidator : IIpAddressValidator
{
    public bool IsValid(string address)
    {
        if (string.IsNullOrWhiteSpace(address))
        {
            return false;
        }

        if (address.Trim() == "0.0.0.0")
        {
            return false;
        }

        var parts = address.Split('.');
        if (parts.Length != 4)
        {
            return false;
        }

        return Array.TrueForAll(parts, item => byte.TryParse(item, out _));
    }
}
