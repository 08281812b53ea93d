/*
 * Checks a transmit power value at construction against a fixed allowed set, so an instance only
 * ever holds 10, 20, 30, 50 or 100. Any other value throws TxPowerException.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class TxPower
{
    private readonly int[] _allowedValues =
    {
        10,
        20,
        30,
        50,
        100
    };

    public int Value { get; }

    public TxPower(int value)
    {
        if (!Array.Exists(_allowedValues, x => x == value))
        {
            throw new TxPowerException();
        }

        Value = value;
    }
}

public class TxPowerException() : BusinessException(
    "api_error_rf_channel_invalid_tx_power_value",
    "Invalid TxPower value");
