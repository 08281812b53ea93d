/*
 * Contract for commands addressed to one RF channel of a base station.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;

public interface IRfChannelCommand
{
    int BaseStationId { get; }

    int RfChannelId { get; }
}
