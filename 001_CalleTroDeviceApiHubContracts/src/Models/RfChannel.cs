/*
 * Models the state of one radio channel, whose id is limited to 0 or 1. Every optional setting
 * stays null until it is given a value. The constructors build a bare channel, a disabled channel
 * or a fully specified one, and tx power, bandwidth and id are checked through their own value
 * types. Update merges another RfChannel into this one, copying only the fields that hold a value,
 * and returns the same instance. The frequency checks sort the stored MHz value into a low range
 * and a high range.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Data model representing radio channel information
/// </summary>
public record RfChannel
{
    /// <summary>
    /// SetDefaultFrequency writes this value into FrequencyInMHz.
    /// </summary>
    public const int DefaultRfChannelFrequency = 474;

    /// <summary>
    /// These three bounds drive HasLowFrequencySet and HasHighFrequencySet.
    /// </summary>
    private const int MinLowerFrequency = 0;

    private const int MaxLowerFrequency = 999;

    private const int MinUpperFrequency = 1000;

    /// <summary>
    /// Rf channel identifier
    /// </summary>
    public RfChannelIdentifier Id { get; private set; }

    /// <summary>
    /// Transmission power for current Rf channel
    /// </summary>
    public TxPower? TxPower { get; private set; }

    public int? FrequencyInMHz { get; private set; }

    public BandwidthModeV2? BandwidthModeV2 { get; private set; }

    public bool? RfMute { get; private set; }

    public bool? IsEnabled { get; private set; }

    public RfStateOnStartUp? RfStateOnStartUp { get; private set; }

    /// <summary>
    /// Every setting stays null, so passing this object to Update changes nothing but never copies
    /// the id either.
    /// </summary>
    public RfChannel(RfChannelIdentifier id)
    {
        Id = id;
    }

    /// <summary>
    /// IsEnabled is set explicitly to false, so passing this object to Update disables the target
    /// channel.
    /// </summary>
    public RfChannel(int rfChannelId)
    {
        Id = new RfChannelIdentifier(rfChannelId) ;
        IsEnabled = false;
    }

    public RfChannel(
        int rfChannelId,
        int? txPower,
        int? frequencyInMHz,
        int? bandwidthMode,
        bool? rfMute,
        RfStateOnStartUp? rfStateOnStartUp,
        bool? isEnabled = null)
    {
        Id = new RfChannelIdentifier(rfChannelId);
        if (txPower.HasValue)
        {
            TxPower = new TxPower(txPower.Value);
        }

        if (bandwidthMode.HasValue)
        {
            BandwidthModeV2 = new BandwidthModeV2(bandwidthMode.Value);
        }

        // The frequency is stored without a range check, so HasLowFrequencySet and
        // HasHighFrequencySet may both return false for it.
        if (frequencyInMHz.HasValue)
        {
            FrequencyInMHz = frequencyInMHz;
        }

        RfMute = rfMute;
        RfStateOnStartUp = rfStateOnStartUp;
        if (isEnabled.HasValue)
        {
            IsEnabled = isEnabled.Value;
        }
    }

    /// <summary>
    /// A null frequency fails the pattern and gives false. For example, 1000 gives true and 999
    /// gives false.
    /// </summary>
    public bool HasHighFrequencySet() => FrequencyInMHz is >= MinUpperFrequency;

    /// <summary>
    /// Both bounds are inclusive: 0 to 999 give true, while null gives false. So every value below
    /// 1000 counts as low.
    /// </summary>
    public bool HasLowFrequencySet() => FrequencyInMHz is >= MinLowerFrequency and <= MaxLowerFrequency;

    /// <summary>
    /// Enable channel
    /// </summary>
    public void EnableRfChannel()
    {
        IsEnabled = true;
    }

    /// <summary>
    /// Disable channel
    /// </summary>
    public void DisableRfChannel()
    {
        IsEnabled = false;
    }

    /// <summary>
    /// This is private, so the frequency changes only through the constructor, Update or
    /// SetDefaultFrequency.
    /// </summary>
    private void SetFrequency(int frequency)
    {
        FrequencyInMHz = frequency;
    }

    /// <summary>
    /// Set bandwidth mode value
    /// </summary>
    /// <param name="bandwidthMode">Bandwidth mode value</param>
    /// <exception cref="InvalidBandwidthModeException"></exception>
    public void SetBandwidthMode(int bandwidthMode)
    {
        BandwidthModeV2 = new BandwidthModeV2(bandwidthMode);
    }

    /// <summary>
    /// Set default frequency for Rf channel
    /// </summary>
    public void SetDefaultFrequency()
    {
        FrequencyInMHz = DefaultRfChannelFrequency;
    }

    /// <summary>
    /// Set transmission power setting
    /// </summary>
    /// <param name="valueInt">Value int</param>
    public void SetTxPower(int valueInt)
    {
        TxPower = new TxPower(valueInt);
    }

    /// <summary>
    /// Update rf channel with new information
    /// </summary>
    /// <param name="rfChannel"></param>
    public RfChannel Update(RfChannel rfChannel)
    {
        // Each source field that is null leaves the matching target field as it is, so a partly
        // filled RfChannel works as a patch. Id is never copied, so the target keeps its own
        // channel.
        if (rfChannel.IsEnabled.HasValue)
        {
            if (rfChannel.IsEnabled.Value)
            {
                EnableRfChannel();
            }
            else
            {
                DisableRfChannel();
            }
        }

        if (rfChannel.FrequencyInMHz.HasValue)
        {
            SetFrequency(rfChannel.FrequencyInMHz.Value);
        }

        if (rfChannel.BandwidthModeV2 is not null)
        {
            BandwidthModeV2 = rfChannel.BandwidthModeV2;
        }

        if (rfChannel.TxPower is not null)
        {
            // The tx power is rebuilt from the source's Value, which runs the TxPower checks
            // again.
            SetTxPower(rfChannel.TxPower.Value);
        }

        if (rfChannel.RfMute.HasValue)
        {
            RfMute = rfChannel.RfMute;
        }

        if (rfChannel.RfStateOnStartUp.HasValue)
        {
            RfStateOnStartUp = rfChannel.RfStateOnStartUp;
        }

        // The method returns this same, changed instance so calls can be chained. The argument is
        // only read.
        return this;
    }
}
