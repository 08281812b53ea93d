/*
 * Disposable contract for server-sent-event connections to base stations, identified by an IP
 * string in most calls. Besides opening and closing connections, it adds or removes RF scans per
 * antenna id and reports received messages and opened or closed connections through events.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector.Events;
using CalleTro.SSCv2Connector.Managers;

namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public interface IBaseStationSseManager : IDisposable
{
    Task<ResponseResult<bool>> OpenConnection(
        string ip,
        int baseStationId,
        CancellationToken cancellationToken = default);

    Task<ResponseResult<bool>> OpenFirmwareUpdateConnection(
        ConnectionConfiguration connectionConfiguration,
        CancellationToken cancellationToken);

    /// <summary>
    /// CloseConnection is synchronous and returns a plain bool instead of a ResponseResult.
    /// </summary>
    bool CloseConnection(string ip);

    Task<ResponseResult<bool>> AddRfScan(string ip, string antennaId);

    Task<ResponseResult<bool>> RemoveRfScan(string ip, string antennaId);

    event EventHandler<MessageReceivedEventArgs>? MessageReceived;

    event EventHandler<ConnectionClosedEventArgs>? ClientConnectionClosed;

    event EventHandler<ConnectionOpenedEventArgs>? ClientConnectionOpened;
}
