/*
 * Turns a source name into an AudioChannelSource, falling back to the default value.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Mappers;

public static class AudioChannelSourceMapper
{
    public static AudioChannelSource GetAudioChannelSource(this string name)
    {
        // Case is ignored; a numeric string with no named member parses but fails IsDefined, so it
        // also yields default.
        return Enum.TryParse(name, true, out AudioChannelSource state) && Enum.IsDefined(state) ? state : default;
    }
}
