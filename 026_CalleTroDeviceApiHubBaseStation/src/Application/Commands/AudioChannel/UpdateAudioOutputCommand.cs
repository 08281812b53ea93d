/*
 * Update request for one audio output of a device, carrying an optional MicAudioLink and nullable
 * DanteEnabled, Madi1Enabled and Madi2Enabled flags; it also implements IUpdateAudioOutputCommand.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

public class UpdateAudioOutputCommand : DeviceApiBaseRequest, IRequestWrapper<bool>, IUpdateAudioOutputCommand
{
    public int Index { get; }
    public bool? DanteEnabled { get; }
    public bool? Madi1Enabled { get; }
    public bool? Madi2Enabled { get; }
    public int? MicAudioLink { get; }

    /// <summary>
    /// The device id goes to DeviceApiBaseRequest, which supplies the BaseStationId the handler
    /// reads.
    /// </summary>
    public UpdateAudioOutputCommand(
        int deviceId,
        int index,
        int? micAudioLink,
        bool? danteEnabled,
        bool? madi1Enabled,
        bool? madi2Enabled) : base(deviceId)
    {
        Index = index;
       
        DanteEnabled = danteEnabled;
        Madi1Enabled = madi1Enabled;
        Madi2Enabled = madi2Enabled;
        MicAudioLink = micAudioLink;

    }
}
