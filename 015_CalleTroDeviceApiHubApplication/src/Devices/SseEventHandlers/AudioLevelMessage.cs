using System;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public record AudioLevelMessage(int BaseStationId, string IpAddress, SSCv2Connector.Models.AudioLevelData? Data) : SSCv2.ServerSentEvents.Events.IMeasurable, SSCv2.ServerSentEvents.Events.ITracking
{
    public DateTimeOffset StartProcessingTime { get; set; }

    public ulong TicketId { get; set; }
}
