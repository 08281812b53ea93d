/*
 * Base station as the UI receives it on DevicePropertyChanged and from the base station queries.
 * Every property but the key ones may stay null, so a change message carries only what changed.
 * A record, so the debug log of a change message (its ToString) lists the values.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dpc;

public record DpcBaseStationDto
{
    public int Id { get; set; }
    public int ProductionId { get; set; }
    public string? DeviceId { get; set; }
    public string? DeviceModel { get; set; }
    public string? DeviceName { get; set; }
    public string? FirmwareVersion { get; set; }
    public int? FirmwareState { get; set; }
    public string? IpAddress { get; set; }
    public string? Gateway { get; set; }
    public string? NetMask { get; set; }
    public bool? Identifying { get; set; }
    public bool? PairingEnabled { get; set; }
    public int? PairingProgress { get; set; }
    public DeviceStateInProduction? StateInProduction { get; set; }
    public OverallDeviceState? State { get; set; }
    public AudioChannelSource? DefaultAudioInputInterface { get; set; }
    public List<PairableDeviceDto>? PairableDevices { get; set; }
    public List<RfChannelDto>? RfChannels { get; set; }
    public List<DpcMobileTerminalDto>? MobileTerminals { get; set; }
    public List<AudioLinkDto>? AudioLinks { get; set; }
    public List<AudioInputDto>? AudioInputs { get; set; }
    public List<DpcAudioOutputDto>? AudioOutputs { get; set; }
    public List<AntennaPortDto>? AntennaPorts { get; set; }
    public MtFirmwareUpdateState? MtFirmwareUpdateState { get; set; }
    public MadiAudioInterfaceDto? Madi1 { get; set; }
    public MadiAudioInterfaceDto? Madi2 { get; set; }
    public AudioInterfaceDto? WordClock { get; set; }
    public AudioInterfaceNetworkDto? AudioInterfaceNetwork { get; set; }
    public HealthDto? Health { get; set; }
    public LicenseEntitlementDto? License { get; set; }
    public List<RfScanConfigDto>? RfScanConfiguration { get; set; }

    /// <summary>
    /// The properties every change message carries: the keys, the model, the state in the
    /// production and the default audio input interface.
    /// </summary>
    public static DpcBaseStationDto DeviceWithMandatoryProperties(BaseStationDto baseStation, DeviceStateInProduction stateInProduction)
    {
        return new DpcBaseStationDto
        {
            Id = baseStation.Id,
            DeviceModel = baseStation.DeviceModel,
            StateInProduction = stateInProduction,
            ProductionId = baseStation.ProductionId,
            DefaultAudioInputInterface = baseStation.DefaultAudioInputInterface
        };
    }
}
