/*
 * Opens a temporary connection to a base station, identified only by its IP address, so a firmware
 * update can run. The connection uses the request paths stored under the "FirmwareInfo" sequencer
 * entry. It is named "FirmwareUpdateConnection", a name DeviceConnectionHandler checks for when a
 * connection closes, and it is closed again by IP address.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2Connector.Managers;

namespace CalleTro.DeviceApiHub.Application.Services;

public class MismatchFirmwareUpdateConnectionService : IMismatchFirmwareUpdateConnectionService
{
    private readonly ICommunicationSequencer _communicationSequencer;
    private readonly BaseStation.Managers.IBaseStationSseManager _baseStationSseManager;
    /// <summary>
    /// Key used to look up the sequencer item. It is fixed in the constructor.
    /// </summary>
    private readonly string MethodNameInSequencer;

    public MismatchFirmwareUpdateConnectionService(ICommunicationSequencer communicationSequencer,
        BaseStation.Managers.IBaseStationSseManager baseStationSseManager)
    {
        _communicationSequencer = communicationSequencer;
        _baseStationSseManager = baseStationSseManager;
        MethodNameInSequencer = "FirmwareInfo"; // From SSCv2 sequencer.json
    }

    public async Task<SscResponseResult<bool>> EstablishConnectionForUpdate(string ipAddress,
        CancellationToken cancellationToken)
    {
        var sequencerItem = await _communicationSequencer.GetSequencerItem(MethodNameInSequencer);
        var urlParts = sequencerItem?.Requests;

        // Both a missing sequencer item and an item with no requests end here, before any
        // connection is attempted.
        if (urlParts == null || urlParts.Length == 0)
        {
            return SscResponseResult.NotFound<bool>("api_error_path_not_found_in_sequencer_json");
        }

        // Id -1 stands for a base station with no stored record. This DTO only carries the IP
        // address and the id into the connection configuration.
        var tempBaseStation = new BaseStationDto()
        {
            Id = -1,
            IpAddress = ipAddress
        };

        var connectionConfiguration = new ConnectionConfiguration(tempBaseStation.IpAddress,
            tempBaseStation.Id, "FirmwareUpdateConnection", urlParts, true, true);

        await _baseStationSseManager.OpenFirmwareUpdateConnection(connectionConfiguration, cancellationToken);

        // Success only means that the open call returned without throwing.
        return SscResponseResult.Success(true);
    }

    public bool CloseConnection(string ipAddress)
    {
        // Returns the manager's result unchanged.
        return _baseStationSseManager.CloseConnection(ipAddress);
    }
}
