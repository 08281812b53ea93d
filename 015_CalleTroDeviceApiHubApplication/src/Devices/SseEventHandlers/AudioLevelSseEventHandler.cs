/*
 * Turns a stream of per-station audio level readings into periodic, batched pushes to clients.
 * Handle only wraps each reading in an AudioLevelMessage and feeds it into a synchronized subject,
 * so it returns at once. The Rx chain built in the constructor splits the stream by base station
 * and averages each station's readings over a DownSampleRateInMs window. It then gathers those
 * averages from all stations over a MessageBufferInMs window. Each batch is matched, per mobile
 * terminal, against the channel map from the base station cache and sent through the notifier in
 * one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.Json;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Application.Factories;
using CalleTro.DeviceApiHub.Application.Cache;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.BaseStation.Application.Mappers;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using CalleTro.SSCv2Connector.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using AudioLevelMessage = CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers.AudioLevelMessage;

// ReSharper disable InvertIf

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioLevelSseEventHandler : SseEventHandler<AudioLevelData>, IAudioLevelSseEventHandler
{
    /// <summary>
    /// Synchronized wrapper, so OnNext calls arriving from several threads reach the pipeline one
    /// at a time, as Rx operators expect.
    /// </summary>
    private readonly ISubject<AudioLevelMessage> _messageSubject;
    private readonly IOptions<AudioLevelPipelineSettings> _options;
    private readonly ISscv2Notifier _sscv2Notifier;
    private readonly ISchedulerFactory _schedulerFactory;
    private readonly IBaseStationCache _baseStationCache;

    /// <summary>
    /// Returns a new options instance on each read, so property names match regardless of case.
    /// </summary>
    protected override JsonSerializerOptions JsonDeserializerOptions => new() { PropertyNameCaseInsensitive = true };

    public AudioLevelSseEventHandler(
        ILogger<AudioLevelSseEventHandler> logger,
        IOptions<AudioLevelPipelineSettings> options,
        ISscv2Notifier sscv2Notifier,
        ISchedulerFactory schedulerFactory,
        IBaseStationCache baseStationCache) : base(logger)
    {
        _options = options;
        _sscv2Notifier = sscv2Notifier;
        _schedulerFactory = schedulerFactory;
        _baseStationCache = baseStationCache;
        // Must be set before InitializeMessageBuffer subscribes to it, because a subject drops
        // messages sent while it has no subscriber.
        _messageSubject = Subject.Synchronize(new Subject<AudioLevelMessage>());
        InitializeMessageBuffer();
    }

    protected override Task Handle(MessageReceivedEventArgs sseMessage, AudioLevelData data)
    {
        // Null readings are rejected with ArgumentException instead of entering the pipeline,
        // where later steps dereference Data.
        if (data == null)
        {
            throw new ArgumentException("data cannot be null");
        }

        // The ticket and start time travel with the reading, but a down-sampled message built from
        // several readings does not carry them over.
        AudioLevelMessage newMessage = new(sseMessage.BaseStationId, sseMessage.DeviceIp, data)
        {
            TicketId = sseMessage.Event.TicketId, StartProcessingTime = sseMessage.Event.StartProcessingTime
        };

        _messageSubject.OnNext(newMessage);

        // Completes at once, because the reading is processed later on the pipeline's scheduler.
        return Task.FromResult(true);
    }

    /// <summary>
    /// An empty input list counts as not set, so a terminal whose inputs found no matching levels
    /// adds nothing here.
    /// </summary>
    private static bool IsAudioInputSet(MtAudioLevels mobileTerminalMessage)
    {
        return
            mobileTerminalMessage.AudioInput is { Count: > 0 };
    }

    /// <summary>
    /// True when at least one of the three output channels received a level.
    /// </summary>
    private static bool IsAudioOutputSet(MtAudioLevels mobileTerminalMessage)
    {
        return
            mobileTerminalMessage is not null &&
            mobileTerminalMessage.AudioOutput is not null &&
            (mobileTerminalMessage.AudioOutput.Madi1 is not null ||
             mobileTerminalMessage.AudioOutput.Madi2 is not null ||
             mobileTerminalMessage.AudioOutput.Dante is not null);
    }

    private void InitializeMessageBuffer()
    {
        // Example with DownSampleRateInMs 100 and MessageBufferInMs 500: ten readings from station
        // 1 within 100 ms become one averaged message. Over 500 ms about five such messages per
        // active station are collected and sent together. A station that sends nothing in a window
        // adds nothing, because empty buffers are filtered out.
        _messageSubject
            .GroupBy(x => x.BaseStationId)
            .SelectMany(x => x.Buffer(TimeSpan.FromMilliseconds(_options.Value.DownSampleRateInMs),
                        _schedulerFactory.Default)
                    .Where(y => y.Count > 0)
                    .Select(DownSample))
            .Buffer(TimeSpan.FromMilliseconds(_options.Value.MessageBufferInMs),
                _schedulerFactory.Default)
            .Where(x => x.Count > 0)
            .Subscribe(async x =>
            {
                // Any failure in a batch, including a cache lookup, is logged and the rest of that
                // batch is skipped. The exception never reaches Rx, so the subscription stays
                // alive for later batches.
                try
                {
                    var messages = new List<AudioLevelsMessage>();
                    foreach (AudioLevelMessage data in x)
                    {
                        // Timestamp is the local clock at send time, in ticks, not the time of the
                        // reading.
                        var message = new AudioLevelsMessage()
                        {
                            BaseStationId = data.BaseStationId,
                            TicketId = data.TicketId,
                            Timestamp = DateTime.Now.Ticks,
                        };
                        // Channel map keyed by mobile terminal id, read for every message so the
                        // latest link configuration is used.
                        IReadOnlyDictionary<int, AudioChannels> audioConfig =
                            await _baseStationCache.GetAudioChannelCache(data.BaseStationId);
                        foreach (KeyValuePair<int, AudioChannels> channelsPerMt in audioConfig)
                        {
                            ProcessMessage(channelsPerMt, data.Data, message);
                        }

                        messages.Add(message);
                    }

                    // One notifier call per batch, holding one entry per down-sampled station
                    // message.
                    await _sscv2Notifier.AudioLevelChanged(messages.ToArray());
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "{Source}: Error processing audio level data", nameof(AudioLevelSseEventHandler));
                }
            });
    }

    private static void ProcessMessage(KeyValuePair<int, AudioChannels> channelsPerMt, AudioLevelData data,
        AudioLevelsMessage msg)
    {
        MtAudioLevels audioLevelsForMt = CreateAudioLevelsForMt(data, channelsPerMt);

        // A terminal with neither input levels nor any output channel set is left out of the
        // message.
        if (IsAudioOutputSet(audioLevelsForMt) || IsAudioInputSet(audioLevelsForMt))
        {
            msg.MobileTerminals.Add(audioLevelsForMt);
        }
    }

    /// <summary>
    /// Inputs are filled only if the terminal has configured inputs, and outputs only if it has an
    /// output configuration. Otherwise those fields keep their initial values.
    /// </summary>
    private static MtAudioLevels CreateAudioLevelsForMt(AudioLevelData? audioLevelData,
        KeyValuePair<int, AudioChannels> channelPerMt)
    {
        var audioLevelsForMt = new MtAudioLevels()
        {
            MobileTerminalId = channelPerMt.Key,
        };

        if (channelPerMt.Value.AudioInputs.Length > 0)
        {
            audioLevelsForMt.AudioInput = CreateAudioInputMessage(channelPerMt.Value.AudioInputs, audioLevelData);
        }

        if (channelPerMt.Value.AudioOutput is not null)
        {
            audioLevelsForMt.AudioOutput = CreateAudioOutputMessage(channelPerMt.Value.AudioOutput, audioLevelData);
        } 

        return audioLevelsForMt;
    }

    private AudioLevelMessage DownSample(IList<AudioLevelMessage> list)
    {
        try
        {
            // A single reading in the window is passed through unchanged.
            if (list.Count == 1)
            {
                return list[0];
            }

            // RMS values are summed and peaks keep the maximum, then RMS is divided by the count.
            // Example: RMS 0.2 and 0.4 with peaks 0.5 and 0.7 give RMS 0.3 and peak 0.7. The
            // accumulator is the first reading's own Data object, so its arrays are changed in
            // place.
            AudioLevelData cumulativeData = list
                .Select(l => l.Data!)
                .Aggregate(
                    (prev, current) =>
                    {
                        AggregateAudioLevelData(prev, current);
                        return prev;
                    });

            // Only the station id and IP are copied, so TicketId and StartProcessingTime keep
            // their default values in the averaged message.
            return new AudioLevelMessage(list[0].BaseStationId, list[0].IpAddress,
                CalculateAverageAudioLevelData(cumulativeData, list.Count));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{Source}: Error down sampling audio level data", nameof(AudioLevelSseEventHandler));
            // On failure, the last reading of the window is sent instead of the average, since it
            // is only ever read during aggregation and so keeps its original values.
            return list[list.Count - 1];
        }
    }

    private static void AggregateAudioLevelData(AudioLevelData? target, AudioLevelData? source)
    {
        AggregateAudioLevel(target!.DanteIn, source!.DanteIn);
        AggregateAudioLevel(target.DanteOut, source.DanteOut);
        AggregateAudioLevel(target.Madi1In, source.Madi1In);
        AggregateAudioLevel(target.Madi1Out, source.Madi1Out);
        AggregateAudioLevel(target.Madi2In, source.Madi2In);
        AggregateAudioLevel(target.Madi2Out, source.Madi2Out);
    }

    /// <summary>
    /// Skips a channel group that is missing on either side. RMS arrays are summed element by
    /// element, starting from a zero-filled array if the target had none. Peaks keep the larger
    /// value per element. Both loops run over the source length, so the target arrays must be at
    /// least as long.
    /// </summary>
    private static void AggregateAudioLevel(AudioLevelSseMessage? target, AudioLevelSseMessage? source)
    {
        if (target is null) return;
        if (source is null) return;

        if (source.Rms is not null)
        {
            target.Rms ??= new double[source.Rms.Length];
            for (var i = 0; i < source.Rms.Length; i++)
            {
                target.Rms[i] += source.Rms[i];
            }
        }

        for (var i = 0; i < source.Peak.Length; i++)
        {
            target.Peak[i] = Math.Max(target.Peak[i], source.Peak[i]);
        }
    }

    private static AudioLevelData? CalculateAverageAudioLevelData(AudioLevelData cumulativeData, int count)
    {
        return
            new AudioLevelData
            {
                DanteIn = CalculateAverageAudioLevel(cumulativeData.DanteIn, count),
                DanteOut = CalculateAverageAudioLevel(cumulativeData.DanteOut, count),
                Madi1In = CalculateAverageAudioLevel(cumulativeData.Madi1In, count),
                Madi1Out = CalculateAverageAudioLevel(cumulativeData.Madi1Out, count),
                Madi2In = CalculateAverageAudioLevel(cumulativeData.Madi2In, count),
                Madi2Out = CalculateAverageAudioLevel(cumulativeData.Madi2Out, count)
            };
    }

    private static AudioLevelSseMessage? CalculateAverageAudioLevel(AudioLevelSseMessage? cumulativeData, int count)
    {
        // Groups without RMS or peak data pass through unchanged. Only RMS is divided, since peaks
        // already hold the maximum.
        if (cumulativeData?.Rms is null || cumulativeData.Peak is null) return cumulativeData;

        for (var i = 0; i < cumulativeData.Rms.Length; i++)
        {
            cumulativeData.Rms[i] /= count;
        }

        return cumulativeData;
    }

    private static List<AudioLevelValue> CreateAudioInputMessage(AudioInputDto?[] audioInputs, AudioLevelData? audioLevelData)
    {
        var audioLevelsInput = new List<AudioLevelValue>();
        
        // Null inputs are skipped, and sources other than Dante, Madi1 and Madi2 give no level.
        foreach (AudioInputDto audioInputDto in audioInputs.Where(x => x is not null)!)
        {
            AudioLevelValue? levelValue = audioInputDto?.Source?.GetAudioChannelSource() switch
            {
                AudioChannelSource.Dante => GetAudioInputMessage(audioInputDto, audioLevelData!.DanteIn),
                AudioChannelSource.Madi1 => GetAudioInputMessage(audioInputDto, audioLevelData!.Madi1In),
                AudioChannelSource.Madi2 => GetAudioInputMessage(audioInputDto, audioLevelData!.Madi2In),
                _ => null
            };

            if (levelValue is not null)
            {
                audioLevelsInput.Add(levelValue);
            }
        }

        return audioLevelsInput;
    }

    private static AudioLevelValue? GetAudioInputMessage(AudioInputDto? audioInputDto,
        AudioLevelSseMessage? audioLevels)
    {
        // Levels are taken only when both the peak and RMS arrays have exactly 32 entries, and the
        // input's Index selects the entry. Otherwise the input is dropped.
        if (audioInputDto is not null && audioLevels?.Peak is { Length: 32 } && audioLevels?.Rms is { Length: 32 })
        {
            return
                new AudioLevelValue()
                {
                    Peak = audioLevels.Peak[audioInputDto.Index],
                    Rms = audioLevels.Rms[audioInputDto.Index]
                };
        }

        return null;
    }

    private static AudioOutputMessage CreateAudioOutputMessage(AudioOutputDto audioOutputDto,
        AudioLevelData? audioLevels)
    {
        // Each output channel is filled only when it is switched on in the output configuration
        // and its level arrays have 32 entries. All three channels read the same Index.
        var audioLevelOutput = new AudioOutputMessage();

        if (audioOutputDto.IsAudioNetworkOn() && audioLevels?.DanteOut is { Peak.Length: 32, Rms.Length: 32 })
        {
            audioLevelOutput.Dante =
                new AudioLevelValue()
                {
                    Peak = audioLevels.DanteOut.Peak[audioOutputDto.Index],
                    Rms = audioLevels.DanteOut.Rms[audioOutputDto.Index],
                };
        }

        if (audioOutputDto.IsMadi1On() && audioLevels?.Madi1Out is { Peak.Length: 32, Rms.Length: 32 })
        {
            audioLevelOutput.Madi1 =
                new AudioLevelValue()
                {
                    Peak = audioLevels.Madi1Out.Peak[audioOutputDto.Index],
                    Rms = audioLevels.Madi1Out.Rms[audioOutputDto.Index],
                };
        }

        if (audioOutputDto.IsMadi2On() && audioLevels?.Madi2Out is { Peak.Length: 32, Rms.Length: 32 })
        {
            audioLevelOutput.Madi2 =
                new AudioLevelValue()
                {
                    Peak = audioLevels.Madi2Out.Peak[audioOutputDto.Index],
                    Rms = audioLevels.Madi2Out.Rms[audioOutputDto.Index],
                };
        }

        return audioLevelOutput;
    }
}
