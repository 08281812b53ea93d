/*
 * Describes interference on an antenna port: an overall severity and total power, a residual
 * reading, and a list of main interferers with their frequencies. Every numeric default is 0 and
 * every severity default is Severity.None, all taken from DefaultValues.
 */
using System.Collections.Generic;
using static CalleTro.DeviceApiHub.Contracts.Models.Interference;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPortInterference
    {
        /// <summary>
        /// Unlike the other properties this has no initializer; Default sets it to
        /// DefaultValues.DefaultSeverity explicitly.
        /// </summary>
        public Severity Severity { get; set; }
        /// <summary>
        /// Builds a new instance on each read, so changing a returned object does not affect later
        /// defaults.
        /// </summary>
        public static AntennaPortInterference Default {
            get {
                return new AntennaPortInterference() { 
                    Severity = DefaultValues.DefaultSeverity,
                    TotalPower = DefaultValues.DefaultPower,
                    Residual = new Residual(),
                    MainInterferers = new List<MainInterferers>() };
            }
        }
        public int TotalPower { get; set; } = DefaultValues.DefaultPower;
        public Residual Residual { get; set; } = new Residual();
        public List<MainInterferers> MainInterferers { get; set; } = new List<MainInterferers>();
    }

    public class Residual
    {
        public Severity Severity { get; set; } = DefaultValues.DefaultSeverity;
        public int Power { get; set; } = DefaultValues.DefaultPower;
    }

    public class MainInterferers
    {
        public Severity Severity { get; set; } = DefaultValues.DefaultSeverity;
        public int Power { get; set; } = DefaultValues.DefaultPower;
        public int Frequency { get; set; } = DefaultValues.Frequency;
    }

    public static class DefaultValues
    {
        public static int DefaultPower { get { return 0; }  }
        public static int Frequency { get { return 0; }  }
        public static Severity DefaultSeverity { get { return Severity.None; } }
    }
}
