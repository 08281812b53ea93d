/*
 * Pairs an AntennaType with its text name through a two-way table, for example "UHF" with
 * AntennaType.Uhf and "NA" with Unknown. The string constructor throws InvalidAntennaTypeException
 * for names missing from the table, and matching is case-sensitive. The enum constructor throws
 * KeyNotFoundException for a value the table lacks.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using System.Collections.Generic;
using System.Linq;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortType
    {
        private static readonly Dictionary<AntennaType, string> _mappedValues = new Dictionary<AntennaType, string>
        {
            { AntennaType.Unknown, "NA" },
            { AntennaType.Prototype1, "Prototype1" },
            { AntennaType.Uhf, "UHF" },
            { AntennaType.OneG4, "1G4" },
        };

        /// <summary>
        /// Returns a new instance on every read rather than a shared one.
        /// </summary>
        public static AntennaPortType Unknown => new AntennaPortType(AntennaType.Unknown);

        public AntennaType Value { get; }

        public string ValueString { get; }

        public AntennaPortType(string value)
        {
            Value = GetAntennaType(value);
            ValueString = value;
        }

        public AntennaPortType(AntennaType value)
        {
            Value = value;
            ValueString = _mappedValues[value];
        }

        private static AntennaType GetAntennaType(string name)
        {
            if (_mappedValues.ContainsValue(name))
            {
                return _mappedValues.First(x => x.Value == name).Key;
            }

            throw new InvalidAntennaTypeException();
        }
    }
}
