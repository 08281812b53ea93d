/*
 * Collects an antenna port's settings as supplied. State is kept as raw text for AntennaPort to
 * parse, and nullable fields mean the value was not given. Type stays null when the type argument
 * is null, and a non-null string goes through AntennaPortType, which throws for names it does not
 * map.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortConfiguration
    {
        public AntennaPortIdentifier PortIdentifier { get; set; }

        public string State { get; set; }

        public string ErrorStateDetails { get; set; }

        public AntennaPortType Type { get; set; }

        public string Version { get; set; }

        public int? SoftwareUpdateProgress { get; set; }

        public bool? Identify { get; set; }

        /// <summary>
        /// Starts empty rather than null, so AntennaPort receives an empty list when no bindings
        /// are added.
        /// </summary>
        public List<AntennaPortBinding> Bindings { get; set; } = new List<AntennaPortBinding>();

        public AntennaPortConfiguration(AntennaPortIdentifier portIdentifier, string type)
        {
            PortIdentifier = portIdentifier;
            if (type != null)
            {
                Type = new AntennaPortType(type);
            }
        }

        public AntennaPortConfiguration(AntennaPortIdentifier portIdentifier, AntennaPortType type)
        {
            PortIdentifier = portIdentifier;
            if (type != null)
            {
                Type = type;
            }
        }
    }
}
