/*
 * A validated radio channel index that accepts only 0 or 1. Any other value, null included, throws
 * InvalidRfChannelIdentifierException from the public constructor.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Definition for radio channel
/// </summary>
public record RfChannelIdentifier
{
    /// <summary>
    /// First radio channel
    /// </summary>
    public const int RfChannel0 = 0;

    /// <summary>
    /// Second radio channel
    /// </summary>
    public const int RfChannel1 = 1;

    /// <summary>
    /// Id of radio channel
    /// </summary>
    public int RfChannelId { get; private set; }

    /// <summary>
    /// This constructor cannot be called from outside the type, so every public way of creating an
    /// identifier goes through the check below.
    /// </summary>
    private RfChannelIdentifier()
    {
    }

    public RfChannelIdentifier(int? rfChannelId)
    {
        // Null does not match the pattern, so .Value below is reached only with 0 or 1. For
        // example, 2 or null throws.
        if (rfChannelId is not (RfChannel0 or RfChannel1))
        {
            throw new InvalidRfChannelIdentifierException();
        }

        RfChannelId = rfChannelId.Value;
    }
}

public class InvalidRfChannelIdentifierException()
    : BusinessException("api_error_rf_channel_index_is_not_valid",
        "Invalid RfChannel identifier. Possible ones are {0,1}");
