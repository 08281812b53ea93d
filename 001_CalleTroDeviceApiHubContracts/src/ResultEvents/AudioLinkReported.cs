/*
 * Records for an audio link being created, changed or deleted, each keyed by base station and
 * Index and sharing IAudioLinkMessage.
 */
using static CalleTro.DeviceApiHub.Contracts.Models.SSCv2AudioLinkMode;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public record AudioLinkCreated(int BaseStationId, int Index, AudioLinkMode Mode, int RfChannelId) : IAudioLinkMessage;

/// <summary>
/// A deletion carries only the key, with no mode or channel.
/// </summary>
public record AudioLinkDeleted(int BaseStationId, int Index) : IAudioLinkMessage;

public record AudioLinkChanged(int BaseStationId, int Index, AudioLinkMode Mode, int RfChannelId) : IAudioLinkMessage;
