/*
 * Holds a binding value limited to -1 through 2. A value of 0 or 1 counts as set, 2 counts as
 * scanning, and Unbind resets it to -1.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaBinding
    {
        public int Value { get; private set; }

        public bool IsSet => (Value >= 0) && (Value <= 1);

        public bool IsScanning => Value == 2;

        public AntennaBinding(int value)
        {
            if (value < -1 || value > 2)
            {
                throw new InvalidAntennaBindingException();
            }

            Value = value;
        }

        public void Unbind() => Value = -1;
    }
}
