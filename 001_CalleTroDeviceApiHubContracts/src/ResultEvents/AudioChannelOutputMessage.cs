/*
 * Carries one base station's audio outputs in a single message.
 */
using System.Collections.Generic;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public class AudioChannelOutputMessage
{
    public int BaseStationId { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<AudioOutputDto> AudioOutputs { get; set; } = new();
}
