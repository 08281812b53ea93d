/*
 * Identifies one of four antenna ports by both a letter and an index: "a" to "d" pair with 0 to 3.
 * Each constructor accepts one form and derives the other, so new AntennaPortIdentifier(2) has
 * ValueString "c". Both check their input against an allowed array first and throw
 * InvalidAntennaPortException for anything else.
 */
using System.Linq;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortIdentifier
    {
        public static readonly string[] AllowedPortIdsViaSSCv2 = { "a", "b", "c", "d" };

        public static readonly int[] AllowedPortsIdsFromFE = { 0, 1, 2, 3 };

        public int Value { get; }

        public string ValueString { get; }

        public AntennaPortIdentifier(string port)
        {
            // Contains compares strings exactly, so "A", "e" or null all throw here before the
            // switch is reached.
            if (!AllowedPortIdsViaSSCv2.Contains(port))
            {
                throw new InvalidAntennaPortException(port);
            }

            Value = ValueFromStringId(port);
            ValueString = port;
        }

        public AntennaPortIdentifier(int value)
        {
            if (!AllowedPortsIdsFromFE.Contains(value))
            {
                throw new InvalidAntennaPortException(value);
            }

            Value = value;
            ValueString = ValueFromIntId(value);
        }

        private static string ValueFromIntId(int antennaPortId)
        {
            return antennaPortId switch
            {
                0 => "a",
                1 => "b",
                2 => "c",
                3 => "d",
                _ => throw new InvalidAntennaPortException(antennaPortId)
            };
        }

        private static int ValueFromStringId(string antennaPortId)
        {
            return antennaPortId switch
            {
                "a" => 0,
                "b" => 1,
                "c" => 2,
                "d" => 3,
                _ => throw new InvalidAntennaPortException(antennaPortId)
            };
        }
    }
}
