/*
 * AudioLinkDto holds a link's index, mode and RF channel. AudioLinkInfoDto describes what a mode
 * offers: audio channels, latency, slots, battery runtime, link count, sample rate, and
 * per-bandwidth audio quality and RF range. The two arrays start empty rather than null.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos
{
    public class AudioLinkDto
    {
        public int Index { get; set; }
        public SSCv2AudioLinkMode.AudioLinkMode Mode { get; set; }
        public int RfChannel { get; set; }

        /// <summary>
        /// Copies all three fields, including Index. The update must not be null, since its members
        /// are read directly.
        /// </summary>
        public void Update(AudioLinkDto update)
        {
            Index = update.Index;
            Mode = update.Mode;
            RfChannel = update.RfChannel;
        }
    }

    public class AudioLinkInfoDto
    {
        public int Id { get; set; }
        public bool Iem { get; set; }
        public bool Mic { get; set; }
        public int NumberOfAudioChannels { get; set; }
        public double Latency { get; set; }
        public byte Slots { get; set; }
        public int Lat { get; set; }
        public int BatteryRuntime { get; set; }
        public int Links { get; set; }
        public SSCv2AudioLinkMode.AudioLinkMode Mode { get; set; }
        public int Samplerate { get; set; }
        public double SlotsCapacity { get; set; }
        public ValueForBandwidthMode[] AudioQuality { get; set; } = [];
        public ValueForBandwidthMode[] RfRange { get; set; } = [];
    }
}
