/*
 * Builds, for one base station, a map from each mobile terminal id to the audio output and audio
 * inputs that its links point to, read once from the repository by Initialize. Initialize must run
 * before the map is read. An unknown base station leaves the map empty, but BaseStationId is still
 * set.
 */
using System.Collections.Concurrent;

using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Cache;

/// <summary>
/// Do not mutate contents in this class externally!
/// </summary>
public class AudioChannelToMobileTerminalCache
{
    public int BaseStationId { get; private set; }

    private readonly IDeviceApiHubRepository _repository;
    /// <summary>
    /// Keyed by MobileTerminalId. A terminal with no matching link still gets an entry, with a null
    /// output and an empty input array.
    /// </summary>
    public ConcurrentDictionary<int, AudioChannels> MobileTerminalToAudioChannelMapper { get; } = new();

    public AudioChannelToMobileTerminalCache(IDeviceApiHubRepository repository)
    {
        _repository = repository;
    }

    public async Task Initialize(int baseStationId)
    {
        BaseStationId = baseStationId;

        var baseStation = await _repository.GetBaseStation(baseStationId);
        if (baseStation is null)
        {
            return;
        }

        foreach (var mobileTerminal in baseStation.MobileTerminals)
        {
            var channels = new AudioChannels();

            // -1 means the terminal has no mic link. List.Find keeps only the first output whose
            // MicAudioLink matches, so two outputs on link 2 give the earlier one.
            if (mobileTerminal.MicAudiolinkId > -1)
            {
                var audioOutput = baseStation.AudioOutputs
                    .Find(x => x.MicAudioLink == mobileTerminal.MicAudiolinkId);

                if (audioOutput is not null)
                {
                    channels.AudioOutput = audioOutput;
                }
            }

            if (mobileTerminal.IemAudiolinkId > -1)
            {
                var inputs = baseStation.AudioInputs
                    .Where(x => x.IemAudioLink == mobileTerminal.IemAudiolinkId)
                    .ToArray();

                if (inputs.Length != 0)
                {
                    channels.AudioInputs = inputs;
                }
            }

            // TryAdd keeps the first entry if two terminals share an id.
            MobileTerminalToAudioChannelMapper.TryAdd(mobileTerminal.MobileTerminalId, channels);
        }
    }
}

public class AudioChannels
{
    public AudioOutputDto? AudioOutput { get; set; }

    public AudioInputDto[] AudioInputs { get; set; } = [];
}
