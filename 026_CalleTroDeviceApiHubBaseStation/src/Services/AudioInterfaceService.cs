/*
 * Chooses the source that drives each of three clock outputs on a base station: Madi1, Madi2 and
 * word clock. All three methods follow the same steps. Each loads the base station from the
 * repository and rejects a null source with the factory's invalid-interface error. It then passes
 * the enum value as a string to the matching adapter call at the station's IP address.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class AudioInterfaceService : IAudioInterfaceService
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IErrorsFactory _errorsFactory;

    public AudioInterfaceService(IDeviceCommunicationAdapter deviceCommunicationAdapter,
    IDeviceApiHubRepository deviceApiHubRepository, IErrorsFactory errorsFactory)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _deviceApiHubRepository = deviceApiHubRepository;
        _errorsFactory = errorsFactory;
    }

    /// <summary>
    /// The station lookup runs before the null check, so an unknown station is reported even when
    /// the source is also null.
    /// </summary>
    public async Task<ResponseResult<bool>> SetMadi1OutputClockSource(int baseStationId, AudioInterfaceSource? audioInterfaceSource)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }
        if (audioInterfaceSource is null)
        {
            return _errorsFactory.AudioInterfaceIsNotValid<bool>(audioInterfaceSource);
        }
        // For a defined AudioInterfaceSource member, ToString yields the member name, and that
        // name is what the adapter receives; renaming a member changes the value sent.
        return await _deviceCommunicationAdapter.UpdateMadi1OutputClockSource(baseStationDto.IpAddress, audioInterfaceSource.Value.ToString());
    }

    public async Task<ResponseResult<bool>> SetMadi2OutputClockSource(int baseStationId, AudioInterfaceSource? audioInterfaceSource)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }
        // Same null rule as the Madi1 method: a missing source returns an error result, and the
        // adapter is never called.
        if(audioInterfaceSource is null)
        {
            return _errorsFactory.AudioInterfaceIsNotValid<bool>(audioInterfaceSource);
        }
        return await _deviceCommunicationAdapter.UpdateMadi2OutputClockSource(baseStationDto.IpAddress, audioInterfaceSource.Value.ToString());
    }

    public async Task<ResponseResult<bool>> SetWordClockOutputClockSource(int baseStationId, AudioInterfaceSource? audioInterfaceSource)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }
        if(audioInterfaceSource is null)
        {
            return _errorsFactory.AudioInterfaceIsNotValid<bool>(audioInterfaceSource);
        }
        // Only the adapter method differs from the two Madi methods above; the station lookup and
        // the enum-to-string conversion are identical.
        return await _deviceCommunicationAdapter.UpdateWordClockOutputClockSource(baseStationDto.IpAddress, audioInterfaceSource.Value.ToString());
    }
}
