/*
 * Contract for requests carrying an SSCv2AudioLinkMode.AudioLinkMode and an RF channel number.
 */
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;

public interface IAudioLinkRequest
{
    SSCv2AudioLinkMode.AudioLinkMode Mode { get; }

    int RfChannel { get; }
}
