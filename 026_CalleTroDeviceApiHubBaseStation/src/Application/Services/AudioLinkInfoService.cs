/*
 * Supplies a fixed, hard-coded catalog of audio link modes as AudioLinkInfoDto objects, which the
 * get-all query handler returns to its callers. The service holds no state and needs no set-up, so
 * GetAudioLinkInfoDtos can be called at any time, in any order and as often as needed. Each entry
 * pairs an SSCv2 audio link mode with its sample rate, channel count, slot use, latency, battery
 * and link figures. Each entry also lists audio quality and RF range values per bandwidth mode.
 * SlotsCapacity is the only computed field, derived from Slots through one shared constant.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Services;

/// <summary>
/// Implements IAudioLinkInfoService with data literals only and no device or storage access, so the
/// returned figures never change at run time. Changing a mode's figures means editing the matching
/// object initializer below. Thirteen entries are defined: eleven with Ids 1 to 11 for the regular
/// modes, and two, 1001 and 1002, for the voice modes marked by the comment further down.
/// </summary>
public class AudioLinkInfoService : IAudioLinkInfoService
{
    /// <summary>
    /// Divisor that turns a slot count into SlotsCapacity. It is a double, so the int slot count on
    /// the left is promoted and the division is floating point: 8 / 1.28 gives 6.25 rather than a
    /// truncated integer. Likewise 1 gives 0.78125, 4 gives 3.125, 16 gives 12.5 and 32 gives 25,
    /// and a value of 128 slots would come out at 100. Changing it rescales every computed
    /// SlotsCapacity at once. It does not affect the two voice entries, whose capacity is written
    /// as a literal 0.
    /// </summary>
    const double SlotInPercent = 1.28;

    /// <summary>
    /// Builds the catalog afresh on every call, because the collection expression and each object
    /// initializer are evaluated per call. Callers therefore receive new DTO instances, and
    /// changing one does not alter later results. The order is fixed as written: Ids 1 to 11,
    /// followed by 1001 and 1002. Position and Id only line up for the first eleven entries, so
    /// entries should be found by Id, not by index. The returned sequence is never null or empty.
    /// </summary>
    public IEnumerable<AudioLinkInfoDto> GetAudioLinkInfoDtos()
    {
        // Each entry lists its AudioQuality and RfRange as three ValueForBandwidthMode items in
        // the same order, Smu, Hbw, then Ubw, so every mode carries exactly one value per
        // bandwidth mode. Sample rates are 48 or 96, and channel counts are 1 or 2. The Iem and
        // Mic flags split the regular modes: Ids 1 to 4 set both, Ids 5, 10 and 11 set only Mic,
        // and Ids 6 to 9 set only Iem. Of the voice entries, 1001 sets both and 1002 sets only
        // Iem. Channel count is 2 exactly on the entries whose Mic is false.
        return
        [
            new AudioLinkInfoDto
            {
                // SlotsCapacity depends on Slots alone, so entries with the same slot count get
                // the same value. Ids 1, 4, 7 and 10 all use 8 slots and get 6.25, although Id 1
                // differs from the others in Latency and Lat. Ids 4, 7 and 10 also share Latency
                // 1.6, Lat 71, BatteryRuntime 43 and Links 41. Ids 3 and 6 share Slots 4, Latency
                // 2.7, Lat 56, BatteryRuntime 57 and Links 56. The voice entries set Samplerate,
                // Slots, SlotsCapacity, Latency, Lat, BatteryRuntime and every quality and range
                // value to 0, with Links at 128.
                Id = 1,
                Iem = true,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.StereoSMuAndLowDelayHBwUhBQuality,
                Samplerate = 48,
                NumberOfAudioChannels = 1,
                Slots = 8,
                SlotsCapacity = 8 / SlotInPercent,
                Latency = 9.9,
                Lat = 30,
                BatteryRuntime = 43,
                Links = 41,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 25),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 32),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 38)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 100),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 100),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 100)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 2,
                Iem = true,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode
                    .StereoNonSMuChurchAndBalancedHigherLatencyBestRfRangeAndPower,
                Samplerate = 48,
                NumberOfAudioChannels = 1,
                Slots = 1,
                SlotsCapacity = 1 / SlotInPercent,
                Latency = 15.2,
                Lat = 25,
                BatteryRuntime = 100,
                Links = 100,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 26),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 28),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 28)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 43),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 48),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 66)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 3,
                Iem = true,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.StereoSMuAndMidDelayLBw,
                Samplerate = 48,
                NumberOfAudioChannels = 1,
                Slots = 4,
                SlotsCapacity = 4 / SlotInPercent,
                Latency = 2.7,
                Lat = 56,
                BatteryRuntime = 57,
                Links = 56,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 49),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 49),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 49)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 48),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 66),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 74)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 4,
                Iem = true,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.StereoSMuAndMidDelayHBw,
                Samplerate = 48,
                NumberOfAudioChannels = 1,
                Slots = 8,
                SlotsCapacity = 8 / SlotInPercent,
                Latency = 1.6,
                Lat = 71,
                BatteryRuntime = 43,
                Links = 41,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 49),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 49),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 49)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 74),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 88),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 88)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 5,
                Iem = false,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.MonoSMuAndMidDelayHBw,
                Samplerate = 96,
                NumberOfAudioChannels = 1,
                Slots = 16,
                SlotsCapacity = 16 / SlotInPercent,
                Latency = 1,
                Lat = 87,
                BatteryRuntime = 31,
                Links = 31,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 63),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 63),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 63)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 74),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 88),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 88)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 6,
                Iem = true,
                Mic = false,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.Stereo,
                Samplerate = 48,
                NumberOfAudioChannels = 2,
                Slots = 4,
                SlotsCapacity = 4 / SlotInPercent,
                Latency = 2.7,
                Lat = 56,
                BatteryRuntime = 57,
                Links = 56,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 49),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 49),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 49)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 25),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 32),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 48)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 7,
                Iem = true,
                Mic = false,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.StereoSMuAndMidDelayHBwThreeD,
                Samplerate = 48,
                NumberOfAudioChannels = 2,
                Slots = 8,
                SlotsCapacity = 8 / SlotInPercent,
                Latency = 1.6,
                Lat = 71,
                BatteryRuntime = 43,
                Links = 41,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 49),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 49),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 49)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 48),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 66),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 74)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 8,
                Iem = true,
                Mic = false,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.StereoSMuAndMidDelayHBwThreeDHeadTracking,
                Samplerate = 48,
                NumberOfAudioChannels = 2,
                Slots = 16,
                SlotsCapacity = 16 / SlotInPercent,
                Latency = 1.1,
                Lat = 84,
                BatteryRuntime = 34,
                Links = 31,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 51),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 51),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 51)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 74),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 88),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 88)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 9,
                Iem = true,
                Mic = false,
                Mode = SSCv2AudioLinkMode.AudioLinkMode
                    .StereoSMuAndMidDelayHBwStereoPcmHw,
                Samplerate = 96,
                NumberOfAudioChannels = 2,
                Slots = 32,
                SlotsCapacity = 32 / SlotInPercent,
                Latency = 0.7,
                Lat = 100,
                BatteryRuntime = 25,
                Links = 25,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 65),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 65),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 65)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 74),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 88),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 88)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 10,
                Iem = false,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.MonoSMuAndMidDelayHBwStereoPcmHw,
                Samplerate = 48,
                NumberOfAudioChannels = 1,
                Slots = 8,
                SlotsCapacity = 8 / SlotInPercent,
                Latency = 1.6,
                Lat = 71,
                BatteryRuntime = 43,
                Links = 41,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 69),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 75),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 73)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 25),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 32),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 48)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 11,
                Iem = false,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.MonoSMuAndMidDelayHBwStereoPcmHwLo,
                Samplerate = 96,
                NumberOfAudioChannels = 1,
                Slots = 16,
                SlotsCapacity = 16 / SlotInPercent,
                Latency = 1,
                Lat = 87,
                BatteryRuntime = 31,
                Links = 31,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 93),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 100),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 98)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 25),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 32),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 48)
                }
            },

            // Audio Link for Voice
            new AudioLinkInfoDto
            {
                Id = 1001,
                Iem = true,
                Mic = true,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.Voice,
                Samplerate = 0,
                NumberOfAudioChannels = 1,
                Slots = 0,
                SlotsCapacity = 0,
                Latency = 0,
                Lat = 0,
                BatteryRuntime = 0,
                Links = 128,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 0),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 0),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 0)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 0),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 0),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 0)
                }
            },

            new AudioLinkInfoDto
            {
                Id = 1002,
                Iem = true,
                Mic = false,
                Mode = SSCv2AudioLinkMode.AudioLinkMode.VoiceIem,
                Samplerate = 0,
                NumberOfAudioChannels = 2,
                Slots = 0,
                SlotsCapacity = 0,
                Latency = 0,
                Lat = 0,
                BatteryRuntime = 0,
                Links = 128,
                AudioQuality = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 0),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 0),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 0)
                },
                RfRange = new[]
                {
                    new ValueForBandwidthMode(BandwidthMode.Smu, 0),
                    new ValueForBandwidthMode(BandwidthMode.Hbw, 0),
                    new ValueForBandwidthMode(BandwidthMode.Ubw, 0)
                }
            }
        ];
    }
}
