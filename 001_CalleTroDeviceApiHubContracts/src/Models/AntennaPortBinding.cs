/*
 * Models one binding slot of an antenna port: an identifier of 0 or 1, an AntennaBinding value and
 * an optional mismatch flag. _mappedValues translates between AntennaPortBindingType and the names
 * "Off", "RfChannel0", "RfChannel1" and "Scan". The string constructor looks a name up and casts
 * the resulting enum to the int that AntennaBinding range-checks.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using System.Collections.Generic;
using System.Linq;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortBinding
    {
        /// <summary>
        /// The constants are compile-time values, so declaring them below this initializer still
        /// fills every entry.
        /// </summary>
        private static readonly Dictionary<AntennaPortBindingType, string> _mappedValues = new Dictionary<AntennaPortBindingType, string>
        {
            { AntennaPortBindingType.NullChannel, NullChannel },
            { AntennaPortBindingType.RfChannel0, RfChannel0 },
            { AntennaPortBindingType.RfChannel1, RfChannel1 },
            { AntennaPortBindingType.ScanChannel, ScanChannel }
        };

        public const string NullChannel = "Off";
        public const string RfChannel0 = "RfChannel0";
        public const string RfChannel1 = "RfChannel1";
        public const string ScanChannel = "Scan";

        /// <summary>
        /// Yields binding -1 (unbound) and mismatch false; id must be 0 or 1, or the identifier
        /// throws.
        /// </summary>
        public static AntennaPortBinding CreateUnbounded(int id) => new AntennaPortBinding(new AntennaPortBindingIdentifier(id));

        public AntennaPortBindingIdentifier Id { get; private set; }
        public AntennaBinding Binding { get; private set; }
        public bool? Mismatch { get; private set; }

        public AntennaPortBinding(int id, string binding, bool? mismatch)
        {
            Id = new AntennaPortBindingIdentifier(id);
            Binding = new AntennaBinding((int) GetAntennaPortBinding(binding));
            if (mismatch != null)
            {
                Mismatch = mismatch.Value;
            }
        }

        public AntennaPortBinding(int id, int binding, bool? mismatch)
        {
            Id = new AntennaPortBindingIdentifier(id);
            Binding = new AntennaBinding(binding);
            Mismatch = mismatch;
        }

        public AntennaPortBinding(AntennaPortBindingIdentifier id)
        {
            Id = id;
            Binding = new AntennaBinding(-1);
            Mismatch = false;
        }

        public static string GetStringValue(AntennaPortBindingType state)
        {
            // A type without an entry yields the literal text "NullChannel", not the constant
            // "Off".
            return _mappedValues.TryGetValue(state, out var value) ? value : "NullChannel";
        }

        private static AntennaPortBindingType GetAntennaPortBinding(string name)
        {
            // The lookup is exact and case-sensitive, so "scan" or null falls back to NullChannel.
            if (_mappedValues.ContainsValue(name))
            {
                return _mappedValues.First(x => x.Value == name).Key;
            }

            return AntennaPortBindingType.NullChannel;
        }
    }
}
