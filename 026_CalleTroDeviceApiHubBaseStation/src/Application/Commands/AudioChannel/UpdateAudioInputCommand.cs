/*
 * Update request for one audio input of a device: IemAudioLinkIndex, Name and Source are nullable
 * while Index is not, and the device id goes to DeviceApiBaseRequest, which supplies
 * BaseStationId.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

public class UpdateAudioInputCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
{
    public int Index { get; }
    public int? IemAudioLinkIndex { get; }
    public string? Name { get; }
    public AudioChannelSource? Source { get; }

    public UpdateAudioInputCommand(
        int deviceId, 
        int index, 
        int? iemAudioLinkIndex, 
        string? name, 
        AudioChannelSource? source) : base(deviceId)
    {
        Index = index;
        IemAudioLinkIndex = iemAudioLinkIndex;
        Name = name;
        Source = source;
    }
}
