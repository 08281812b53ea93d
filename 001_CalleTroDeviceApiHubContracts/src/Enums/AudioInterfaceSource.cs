/*
 * Interface sources fixed as integers zero to seven.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AudioInterfaceSource
{
    None          = 0,
    Internal48kHz = 1,
    Internal96kHz = 2,
    WordclockIn   = 3,
    AudioNetwork  = 4,
    Madi1In       = 5,
    Madi2In       = 6,
    Unavailable   = 7,
    /// <summary>
    /// Aliases below reuse earlier values rather than adding new ones.
    /// </summary>
    Internal      = Internal48kHz,
    Madi1Input    = Madi1In,
    Madi2Input    = Madi2In,
}
