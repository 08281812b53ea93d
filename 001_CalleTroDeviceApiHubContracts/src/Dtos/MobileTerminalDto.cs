/*
 * Holds the live state of one mobile terminal as a mutable record. The constructor fills it with
 * starting values, Update overwrites it in place from another instance, and ToDpcDto projects it
 * into a DpcMobileTerminalDto. HeadphonePlug turns the three-state plug value into the boolean
 * that projection carries. Update leaves MobileTerminalId, MtUid, FccId and FrequencyRange alone,
 * so an instance keeps these while its other state is refreshed.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Enums;
using static CalleTro.DeviceApiHub.Contracts.Models.Interference;
using System;

namespace CalleTro.DeviceApiHub.Contracts.Dtos
{
    /// <summary>
    /// As a record, two instances compare equal when all their property values match, even though
    /// every property can still be set after construction.
    /// </summary>
    public record MobileTerminalDto
    {
        /// <summary>
        /// An instance built with new() and never updated reports these values. For example,
        /// BatteryFillLevel, BatteryRuntime, SwUpdateProgress and both audio link ids are -1, the
        /// headphone volume range is -100 to 27.5, and HeadphoneVolume itself stays null.
        /// </summary>
        public MobileTerminalDto()
        {
            Connected = false;
            Identify = false;
            VersionMismatch = false;
            SwUpdatePossible = true;
            MicAudiolinkId = -1;
            IemAudiolinkId = -1;
            BatteryFillLevel = -1;
            BatteryRuntime = -1;
            SwUpdateProgress = -1;
            HeadphoneVolumeMin = -100.0f;
            HeadphoneVolumeMax = 27.5f;
            ReverseIdentify = false;
            // Starts as Unavailable, which ToDpcDto sends as false, the same value it sends for
            // Unplugged.
            HeadphonePlugged = HeadphonePlug.State.Unavailable;
            MicTestToneEnabled = false;
            MicTestToneLevel = -60;
            // Stored as the enum member's name, here "Off", rather than as the enum value.
            CableEmulation = MtCableEmulation.Off.ToString();
        }

        // Unique ID of mobile terminal in database.
        public int MobileTerminalId { get; set; }

        // Unique ID of mobile terminal, assigned by the system or the hardware device.
        public int? MtUid { get; set; }

        public string? Name { get; set; }

        public string? Serial { get; set; }

        public string? FccId { get; set; }

        public bool Connected { get; set; }

        public int? RfChannel { get; set; }

        public int MicAudiolinkId { get; set; }

        public int IemAudiolinkId { get; set; }

        public DateTimeOffset? LastConnected { get; set; }

        public HeadphonePlug.State HeadphonePlugged { get; set; }
        
        /// <summary>
        /// HeadphoneVolume is a nullable double, while its bounds below are non-null floats that
        /// always carry a value.
        /// </summary>
        public double? HeadphoneVolume { get; set; }
        
        public float HeadphoneVolumeMin { get; set; }
        
        public float HeadphoneVolumeMax { get; set; }

        public int? HeadphoneBalance { get; set; }

        public string? Type { get; set; }

        public bool Identify { get; set; }

        public int BatteryFillLevel { get; set; }

        public int BatteryRuntime { get; set; } // battery runtime in hours

        public string? Version { get; set; }

        public bool VersionMismatch { get; set; }

        public bool SwUpdatePossible { get; set; }

        public int SwUpdateProgress { get; set; }

        public int? MicPreampGain { get; set; }

        public int? MicLowCut { get; set; }
        
        public int? IemLqi { get; set; }

        public int? MicLqi { get; set; }

        public MicLineSelection? MicLineSelection { get; set; }
        
        public string? MicLineSelectionAutoValue { get; set; }

        public string? FrequencyRange { get; set; }
        
        /// <summary>
        /// Nullable firmware-update state; ToDpcDto sends it only as text.
        /// </summary>
        public MtFirmwareUpdate? State { get; set; }

        public bool ReverseIdentify { get; set; }

        public bool MicTestToneEnabled { get; set; }

        public int MicTestToneLevel { get; set; }
        
        public string? CableEmulation { get; set; }

        /// <summary>
        /// Computed on each read from MtUid and null whenever MtUid is null. It has no setter, so
        /// Update never copies it; it follows MtUid instead.
        /// </summary>
        public string? MtUidString => MtUid?.ToString();

        public Severity Interference { get; set; }

        /// <summary>
        /// Copies every listed field from mtUpdate without checking for null or for default values.
        /// A sparse update object therefore overwrites existing data, for example setting Name back
        /// to null or BatteryFillLevel back to -1. Passing a null mtUpdate throws on the first
        /// property read.
        /// </summary>
        public void Update(MobileTerminalDto mtUpdate)
        {
            Connected = mtUpdate.Connected;
            HeadphonePlugged = mtUpdate.HeadphonePlugged;
            HeadphoneVolume = mtUpdate.HeadphoneVolume;
            HeadphoneVolumeMin = mtUpdate.HeadphoneVolumeMin;
            HeadphoneVolumeMax = mtUpdate.HeadphoneVolumeMax;
            HeadphoneBalance = mtUpdate.HeadphoneBalance;
            IemAudiolinkId = mtUpdate.IemAudiolinkId;
            MicAudiolinkId = mtUpdate.MicAudiolinkId;
            LastConnected = mtUpdate.LastConnected;
            Name = mtUpdate.Name;
            RfChannel = mtUpdate.RfChannel;
            BatteryFillLevel = mtUpdate.BatteryFillLevel;
            BatteryRuntime = mtUpdate.BatteryRuntime;
            Identify = mtUpdate.Identify;
            IemLqi = mtUpdate.IemLqi;
            MicLqi = mtUpdate.MicLqi;
            MicPreampGain = mtUpdate.MicPreampGain;
            MicLowCut = mtUpdate.MicLowCut;
            SwUpdatePossible = mtUpdate.SwUpdatePossible;
            SwUpdateProgress = mtUpdate.SwUpdateProgress;
            Type = mtUpdate.Type;
            Version = mtUpdate.Version;
            VersionMismatch = mtUpdate.VersionMismatch;
            MicLineSelection = mtUpdate.MicLineSelection;
            MicLineSelectionAutoValue = mtUpdate.MicLineSelectionAutoValue;
            State = mtUpdate.State;
            Serial = mtUpdate.Serial;
            ReverseIdentify = mtUpdate.ReverseIdentify;
            MicTestToneEnabled = mtUpdate.MicTestToneEnabled;
            MicTestToneLevel = mtUpdate.MicTestToneLevel;
            CableEmulation = mtUpdate.CableEmulation;
            Interference = mtUpdate.Interference;
        }

        /// <summary>
        /// Builds a fresh object on each call, copying fields one by one. Two values are converted
        /// on the way: HeadphonePlugged becomes a bool through HeadphonePlug.IsPlugged, and both
        /// State and Interference become strings through ToString.
        /// </summary>
        public DpcMobileTerminalDto ToDpcDto()
        {
            // If HeadphonePlugged holds a value outside the declared enum members, IsPlugged
            // throws, and that exception leaves this method before any object is returned.
            return new DpcMobileTerminalDto
            {
                MobileTerminalId = MobileTerminalId,
                Uid = MtUid,
                FccId = FccId,
                Serial = Serial,
                FrequencyRange = FrequencyRange,
                Connected = Connected,
                HeadphonePlugged = HeadphonePlug.IsPlugged(HeadphonePlugged),
                HeadphoneVolume = HeadphoneVolume,
                HeadphoneVolumeMin = HeadphoneVolumeMin,
                HeadphoneVolumeMax = HeadphoneVolumeMax,
                HeadphoneBalance = HeadphoneBalance,
                IemAudioLink = IemAudiolinkId,
                MicAudioLink = MicAudiolinkId,
                LastConnected = LastConnected,
                Name = Name,
                RfChannel = RfChannel,
                BatteryFillLevel = BatteryFillLevel,
                BatteryRuntime = BatteryRuntime,
                Identify = Identify,
                IemLqi = IemLqi,
                MicLqi = MicLqi,
                MicPreampGain = MicPreampGain,
                MicLowCut = MicLowCut,
                SwUpdatePossible = SwUpdatePossible,
                SwUpdateProgress = SwUpdateProgress,
                Type = Type,
                Version = Version,
                VersionMismatch = VersionMismatch,
                MicLineSelection = MicLineSelection,
                MicLineSelectionAutoValue = MicLineSelectionAutoValue,
                State = State.ToString(),
                ReverseIdentify = ReverseIdentify,
                MicTestToneEnabled = MicTestToneEnabled,
                MicTestToneLevel = MicTestToneLevel,
                CableEmulation = CableEmulation,
                Interference = Interference.ToString(),
            };
        }
    }

    /// <summary>
    /// Gives the plug enum a home and supplies the reduction from three states to a yes/no answer.
    /// </summary>
    public class HeadphonePlug
    {
        /// <summary>
        /// Unavailable is the first member, so it is also the value of default(State).
        /// </summary>
        public enum State
        {
            Unavailable,
            Unplugged,
            Plugged
        }

        /// <summary>
        /// Only Plugged yields true. Any integer cast to State that is not one of the three named
        /// members reaches the discard arm and throws NotSupportedException.
        /// </summary>
        public static bool IsPlugged(State state)
        {
            return state switch
            {
                State.Plugged => true,
                State.Unplugged => false,
                State.Unavailable => false,
                _ => throw new NotSupportedException("Unsupported HeadphonePlug state"),
            };
        }
    }
}
