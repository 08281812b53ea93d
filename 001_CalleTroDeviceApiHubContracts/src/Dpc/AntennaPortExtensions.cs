/*
 * Maps an antenna port of the device model to the DTO the UI receives.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dpc;

public static class AntennaPortExtensions
{
    /// <summary>
    /// Unwraps the Id and Type values and swaps each missing optional value for a fixed default.
    /// The DTO therefore gets false, 0, an empty string, an empty binding list or
    /// AntennaPortInterference.Default where the port has none. The warning and temperature values
    /// are copied as they are.
    /// </summary>
    public static AntennaPortDto MapToDto(this AntennaPort antennaPort)
    {
        // Each binding becomes its own AntennaPortBindingDto. A missing Binding stays null in the
        // DTO, while a missing Mismatch counts as false.
        return new AntennaPortDto
        {
            AntennaPortId = antennaPort.Id.Value,
            State = antennaPort.State,
            Type = antennaPort.Type.Value,
            IsIdentifying = antennaPort.IsIdentifying ?? false,
            SwUpdateProgress = antennaPort.SwUpdateProgress ?? 0,
            Bindings = antennaPort.Bindings?.ConvertAll(b => new AntennaPortBindingDto
            {
                Id = b.Id.Value,
                Binding = b.Binding?.Value,
                Mismatch = b.Mismatch ?? false
            }) ?? [],
            Version = antennaPort.Version ?? string.Empty,
            Interference = antennaPort.Interference ?? AntennaPortInterference.Default,
            ErrorStateDetails = antennaPort.ErrorStateDetails ?? string.Empty,
            WarningHighTemperature = antennaPort.WarningHighTemperature,
            WarningPacketError = antennaPort.WarningPacketError,
            Temperature = antennaPort.Temperature,
            TemperatureHigh = antennaPort.TemperatureHigh,
            TemperatureCritical = antennaPort.TemperatureCritical
        };
    }
}
