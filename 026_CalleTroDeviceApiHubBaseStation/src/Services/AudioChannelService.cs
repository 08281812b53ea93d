/*
 * Checks and forwards audio input and output updates for a base station. Each method loads the
 * base station from the repository and checks that the requested index exists among that station's
 * known inputs or outputs. Only then does it send the update to the station's IP address through
 * the communication adapter. A missing station, an empty list or an unknown index is returned as
 * an error result from the factory.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class AudioChannelService : IAudioChannelService
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

    public AudioChannelService(IDeviceApiHubRepository deviceApiHubRepository, IErrorsFactory errorsFactory, IDeviceCommunicationAdapter deviceCommunicationAdapter)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _errorsFactory = errorsFactory;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    public async Task<ResponseResult<bool>> UpdateAudioInput(int baseStationId, AudioInputUpdate audioChannelUpdate)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        // An empty input list gets its own error, separate from the not-found error for a missing
        // index.
        if(baseStationDto.AudioInputs.Count == 0)
        {
            return _errorsFactory.AudioInputsArrayIsEmpty<bool>(audioChannelUpdate.InputId);
        }

        // SingleOrDefault throws InvalidOperationException if more than one input has this index,
        // so each index must be unique in the list.
        var audioInput = baseStationDto.AudioInputs.SingleOrDefault(x => x.Index == audioChannelUpdate.InputId);
        if (audioInput is null)
        {
            return _errorsFactory.AudioInputNotFound<bool>(audioChannelUpdate.InputId);
        }

        // The adapter receives the input id both as a separate argument and inside the update
        // object.
        return await _deviceCommunicationAdapter.UpdateAudioInput(baseStationDto.IpAddress, audioChannelUpdate.InputId, audioChannelUpdate);
    }

    public async Task<ResponseResult<bool>> UpdateAudioOutput(int baseStationId, AudioOutputUpdate audioOutputUpdate)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        // Unlike inputs, an empty output list returns the same not-found error as an unknown
        // index.
        if (baseStationDto.AudioOutputs.Count == 0)
        {
            return _errorsFactory.AudioOutputNotFound<bool>(audioOutputUpdate.OutputId);
        }

        // As with inputs, two outputs sharing an index make SingleOrDefault throw instead of
        // returning an error result.
        var audioOutput = baseStationDto.AudioOutputs.SingleOrDefault(x => x.Index == audioOutputUpdate.OutputId);
        if (audioOutput is null)
        {
            return _errorsFactory.AudioOutputNotFound<bool>(audioOutputUpdate.OutputId);
        }

        return await _deviceCommunicationAdapter.UpdateAudioOutput(baseStationDto.IpAddress, audioOutputUpdate.OutputId, audioOutputUpdate);
    }
}
