/*
 * Holds the current state of one antenna port: its identity, parsed state, type, firmware version,
 * update progress, identify flag, error details, bindings, interference and temperature readings.
 * The constructor builds a port from an AntennaPortConfiguration, parsing State from text and
 * copying only the fields the configuration supplies. Update then merges a newer port into an
 * existing one. In both paths, an absent nullable value leaves the earlier value in place instead
 * of clearing it.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using System;
using System.Collections.Generic;

namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class AntennaPort
    {
        public AntennaPortIdentifier Id { get; private set; } = new AntennaPortIdentifier(0);

        public AntennaPortState State { get; private set; }

        public string Version { get; private set; }

        public int? SwUpdateProgress { get; private set; } = null;

        public List<AntennaPortBinding> Bindings { get; private set; } = new List<AntennaPortBinding>();

        public AntennaPortType Type { get; private set; } = AntennaPortType.Unknown;

        /// <summary>
        /// Nullable so that an incoming port can leave this unknown; Update skips null values and
        /// keeps the current flag.
        /// </summary>
        public bool? IsIdentifying { get; private set; } = false;
        public string ErrorStateDetails { get; private set; } = null;
        public AntennaPortInterference Interference { get; set; } = AntennaPortInterference.Default;
        public bool WarningHighTemperature { get; set; }

        public bool WarningPacketError { get; set; }

        public int Temperature { get; set; }

        public int TemperatureHigh { get; set; }

        public int TemperatureCritical { get; set; }

        private AntennaPort() { }

        public AntennaPort(AntennaPortConfiguration configuration)
        {
            Bindings = new List<AntennaPortBinding>()
            {
                AntennaPortBinding.CreateUnbounded((int) AntennaPortBindingType.RfChannel0),
                AntennaPortBinding.CreateUnbounded((int) AntennaPortBindingType.RfChannel1)
            };
            Id = configuration.PortIdentifier;

            // A null state string leaves State at the enum's default value, while a non-null
            // string goes through GetAntennaPortState.
            if (configuration.State != null)
            {
                State = GetAntennaPortState(configuration.State);
            }

            if (configuration.Type != null)
            {
                Type = configuration.Type;
            }

            if (configuration.ErrorStateDetails != null)
            {
                ErrorStateDetails = configuration.ErrorStateDetails;
            }

            if (configuration.Version != null)
            {
                Version = configuration.Version;
            }

            if (configuration.Identify != null)
            {
                IsIdentifying = configuration.Identify.Value;
            }

            if (configuration.SoftwareUpdateProgress != null)
            {
                SwUpdateProgress = configuration.SoftwareUpdateProgress.Value;
            }

            // Assigns the configuration's list itself, so the port and the configuration share one
            // list object and later changes through either show in both.
            UpdateBindings(configuration.Bindings);
        }

        /// <summary>
        /// Bindings, State, Type, the warnings and the temperatures are always overwritten. The
        /// five fields checked below are replaced only when the source has a value, so a source
        /// whose Version is null keeps the current Version.
        /// </summary>
        public void Update(AntennaPort antennaPort)
        {
            Bindings = antennaPort.Bindings;
            State = antennaPort.State;
            Type = antennaPort.Type;
            WarningHighTemperature = antennaPort.WarningHighTemperature;
            WarningPacketError = antennaPort.WarningPacketError;
            Temperature = antennaPort.Temperature;
            TemperatureHigh = antennaPort.TemperatureHigh;
            TemperatureCritical = antennaPort.TemperatureCritical;

            if (antennaPort.Version != null)
            {
                Version = antennaPort.Version;
            }

            if (antennaPort.IsIdentifying != null)
            {
                IsIdentifying = antennaPort.IsIdentifying;
            }

            if (antennaPort.SwUpdateProgress != null)
            {
                SwUpdateProgress = antennaPort.SwUpdateProgress;
            }

            if (antennaPort.ErrorStateDetails != null)
            {
                ErrorStateDetails = antennaPort.ErrorStateDetails;
            }

            if (antennaPort.Interference != null)
            {
                Interference = antennaPort.Interference;
            }
        }

        public void UpdateBindings(List<AntennaPortBinding> binding)
        {
            Bindings = binding;
        }

        private static AntennaPortState GetAntennaPortState(string name)
        {
            // TryParse also accepts numeric text, so "42" parses to an undefined value; IsDefined
            // rejects it and the method returns None, as it does for unknown names.
            if (Enum.TryParse(name, out AntennaPortState currentState) && Enum.IsDefined(currentState))
            {
                return currentState;
            }

            return AntennaPortState.None;
        }

        public void SetToNoneState()
        {
            State = AntennaPortState.None;
        }
    }
}
