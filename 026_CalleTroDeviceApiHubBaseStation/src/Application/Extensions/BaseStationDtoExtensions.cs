/*
 * Flattens a stored base station record into the DPC-facing DpcBaseStationDto, copying most fields
 * directly and converting nested parts through other mapping extensions. RF channels are rebuilt
 * inline, while mobile terminals, audio outputs, antenna ports and health go through their own
 * ToDpcDto or MapToDto calls.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Extensions;

public static class BaseStationDtoExtensions
{
    /// <summary>
    /// FirmwareInfo, Health and every collection are read without null checks, so the caller must
    /// pass them populated; each collection expression builds a new list.
    /// </summary>
    public static DpcBaseStationDto MapToDto(this BaseStationDto bs)
    {
        // Serial becomes DeviceId and firmware state is cast to int?; in each RF channel a null
        // IsEnabled becomes false, bandwidth and startup state become strings, and the optional
        // bandwidth, power and startup values stay null when absent.
        return new DpcBaseStationDto
        {
            Id = bs.Id,
            ProductionId = bs.ProductionId,
            DeviceId = bs.Serial,
            DeviceModel = bs.DeviceModel,
            DeviceName = bs.DeviceName,
            FirmwareVersion = bs.FirmwareInfo.DeviceVersion,
            FirmwareState = (int?)bs.FirmwareInfo.State,
            IpAddress = bs.IpAddress,
            Identifying = bs.Identifying,
            PairingEnabled = bs.PairingEnabled,
            PairableDevices = bs.PairableDevices,
            RfChannels = [.. bs.RfChannels.Select(rf => new RfChannelDto
            {
                RfChannelId = rf.Id.RfChannelId,
                IsEnabled = rf.IsEnabled ?? false,
                Frequency = rf.FrequencyInMHz,
                BandwidthMode = rf.BandwidthModeV2?.Value.ToString(),
                RfMute = rf.RfMute,
                TransmissionPower = rf.TxPower?.Value,
                RfStateOnStartup = rf.RfStateOnStartUp?.ToString()
            })],
            MobileTerminals = [.. bs.MobileTerminals.Select(x => x.ToDpcDto())],
            AudioLinks = bs.AudioLinks,
            DefaultAudioInputInterface = bs.DefaultAudioInputInterface,
            AudioInputs = bs.AudioInputs,
            AudioOutputs = [.. bs.AudioOutputs.Select(x => x.ToDpcDto())],
            AntennaPorts = [.. bs.AntennaPorts.Select(ap => ap.MapToDto())],
            Gateway = bs.Gateway,
            NetMask = bs.NetMask,
            MtFirmwareUpdateState = bs.MtFirmwareUpdateState,
            Madi1 = bs.Madi1,
            Madi2 = bs.Madi2,
            WordClock = bs.WordClock,
            AudioInterfaceNetwork = bs.AudioInterfaceNetwork,
            Health = bs.Health.MapToDto(),
            License = bs.License,
            State = bs.State,
            RfScanConfiguration = bs.RfScanConfiguration
        };
    }
}
