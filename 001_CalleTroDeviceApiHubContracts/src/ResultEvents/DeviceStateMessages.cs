/*
 * Messages about one base station's state that the SSCv2 hub sends to the UI.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

/// <summary>
/// Like the other positional records here, this one is compared by value, and its ToString lists
/// its members. Each message starts with the BaseStationId it concerns.
/// </summary>
public record RfChannelMessage(int BaseStationId, RfChannelDto RfChannel);

/// <summary>
/// Among these records only PowerSupply is declared nullable, so a receiver must check it for null.
/// </summary>
public record PsuStateMessage(int BaseStationId, PowerSupplyDto? PowerSupply);

public record FanStateMessage(int BaseStationId, int FanId, FanDto Fan);

public record TemperatureStateMessage(int BaseStationId, TemperatureDto Temperature);

public record LicenseMessage(int BaseStationId, LicenseEntitlementDto License);

public class PendingActionMessage
{
    public int BaseStationId { get; set; }
    public PendingActionDto? PendingAction { get; set; }
}

public class DevicePairingMessage
{
    public int BaseStationId { get; set; }
    public bool PairingEnabled { get; set; }
}

public class DeviceIdentifyingMessage
{
    public int BaseStationId { get; set; }
    public bool Identifying { get; set; }
}

/// <summary>
/// Every field but BaseStationId is nullable, so a message can leave any of the state, progress,
/// status or firmware version fields unset.
/// </summary>
public class FirmwareUpdateStateChangedMessage
{
    public int BaseStationId { get; set; }
    public int? State { get; set; }
    public int? Progress { get; set; }
    public string? LastStatus { get; set; }
    public string? LastStatusDetailed { get; set; }
    public string? FirmwareVersion { get; set; }
}
