/*
 * Maps an RfChannel model to its DTO, filling in missing values: a null IsEnabled becomes false, a
 * null BandwidthModeV2 an empty string, and a null TxPower 0. A null RfStateOnStartUp stays null,
 * and the id, frequency and mute are copied as they are.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;


namespace CalleTro.DeviceApiHub.BaseStation.Application.Extensions;

public static class RfChannelExtensions
{
    public static RfChannelDto MapToDto(this RfChannel rfChannel)
    {
        return new RfChannelDto
        {
            RfChannelId = rfChannel.Id.RfChannelId,
            IsEnabled = rfChannel.IsEnabled ?? false,
            Frequency = rfChannel.FrequencyInMHz,
            BandwidthMode = rfChannel.BandwidthModeV2 == null ? "" : rfChannel.BandwidthModeV2.Value.ToString(),
            RfMute = rfChannel.RfMute,
            TransmissionPower = rfChannel.TxPower?.Value ?? 0,
            RfStateOnStartup = rfChannel.RfStateOnStartUp?.ToString()
        };
    }
}
