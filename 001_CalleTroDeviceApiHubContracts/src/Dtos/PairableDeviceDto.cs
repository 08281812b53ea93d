/*
 * A mobile terminal the base station sees and can pair, keyed by its Uid.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class PairableDeviceDto
{
    public int Uid { get; set; }
    public int ChannelIndex { get; set; }
    public string? Type { get; set; }
    public string? Name { get; set; }
    public bool Identify { get; set; }
    public string? PairingPinCode { get; set; }

    /// <summary>
    /// Copies everything but the Uid.
    /// </summary>
    public void Update(PairableDeviceDto update)
    {
        ChannelIndex = update.ChannelIndex;
        Type = update.Type;
        Name = update.Name;
        Identify = update.Identify;
        PairingPinCode = update.PairingPinCode;
    }
}
