namespace CalleTro.BuildingBlocks.Contracts.Enums;

/// <summary>
/// Bandwidth of an RF channel, valued in kHz (half of it is the scan window around a frequency),
/// and the audio-link bandwidth modes. Mhz8 and mode2 (the default of the RF scan) name 8 MHz.
/// </summary>
public enum BandwidthMode
{
    Auto = 0,
    Smu = 1,
    Hbw = 2,
    Ubw = 3,
    Bw6Mhz = 6000,
    Bw8MHz = 8000,
    Bw10Mhz = 10000,
    Mhz8 = Bw8MHz,
    mode2 = Bw8MHz
}
