/*
 * Wraps a binding identifier that must be 0 or 1; any other value throws
 * InvalidAntennaPortBindingIdentifierException at construction.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortBindingIdentifier
    {
        public int Value { get; }

        public AntennaPortBindingIdentifier(int value)
        {
            if (value < 0 || value > 1)
            {
                throw new InvalidAntennaPortBindingIdentifierException();
            }

            Value = value;
        }
    }
}
