namespace CalleTro.DeviceApiHub.Shared.Interfaces.Validators;

/// <summary>
/// Provides method for validating ip addresses
/// </summary>
public interface IIpAddressValidator
{
    /// <summary>
    /// Checks if the given <paramref name="address"/> is valid and is ip 
    /// </summary>
    /// <param name="address">Address to check</param>
    /// <returns>True if the given address is an ip otherwise false</returns>
    bool IsValid(string address);
}
