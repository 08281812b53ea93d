/*
 * Fills audio interface status DTOs from device model objects through Update methods or a
 * constructor. Each Update parses string status fields with Enum.TryParse. A null or unrecognised
 * string falls back to Unavailable, or to None for type fields. The input and output status
 * objects are replaced with new instances rather than changed in place. A null source is tolerated
 * through null-conditional access and produces zeros, false and the fallback enums. No Update
 * method touches ClockStatus, so it keeps whatever value it held before.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class MadiAudioInterfaceDto : MadiInOutInterfaceDto
{
    public MadiModuleType ModuleType { get; set; }
    public AudioInterfaceClockStatusDto ClockStatus { get; set; } = new();

    /// <summary>
    /// MADI variant: besides the common sample rate, state and clock fields, it parses the module
    /// type and copies channel counts, mute and fewer-channels flags. With a null argument every
    /// field ends up as Unavailable, None, 0 or false.
    /// </summary>
    public void Update(MadiAudioInterface audioInterface)
    {
        // This TryParse overload is case-sensitive and also accepts numeric strings. For example,
        // "7" parses to value 7 even if no member has that number.
        var parsedClockSource =
            Enum.TryParse(audioInterface?.OutputStatus?.ClockSource, out AudioInterfaceSource outputClockSource)
                ? outputClockSource
                : AudioInterfaceSource.Unavailable;
        var parsedInputState = Enum.TryParse(audioInterface?.InputStatus?.Status, out AudioInterfaceState inputState)
            ? inputState
            : AudioInterfaceState.Unavailable;
        var parsedState = Enum.TryParse(audioInterface?.OutputStatus?.Status, out AudioInterfaceState outputState)
            ? outputState
            : AudioInterfaceState.Unavailable;
        // Module type falls back to None, not Unavailable, when the string is missing or unknown.
        ModuleType = Enum.TryParse(audioInterface?.ModuleType, out MadiModuleType moduleType)
            ? moduleType
            : MadiModuleType.None;

        // A new object is assigned on every call, so a reference a caller kept to the old
        // InputStatus is not updated.
        InputStatus = new MadiAudioInterfaceInputStatusDto
        {
            SampleRate = audioInterface?.InputStatus?.SampleRate ?? 0,
            State = parsedInputState,
            Channels = audioInterface?.InputStatus?.Channels ?? 0,
            IsFewerChannels = audioInterface?.InputStatus?.IsFewerChannels ?? false,
            Mute = audioInterface?.InputStatus?.Mute ?? false
        };

        OutputStatus = new MadiAudioInterfaceOutputStatusDto
        {
            ClockSource = parsedClockSource,
            IsFallback = audioInterface?.OutputStatus?.IsFallback ?? false,
            SampleRate = audioInterface?.OutputStatus?.SampleRate ?? 0,
            Mute = audioInterface?.OutputStatus?.Mute ?? false,
            Channels = audioInterface?.OutputStatus?.Channels ?? 0,
            State = parsedState
        };
    }
}

/// <summary>
/// Base class holding the MADI-specific input and output statuses. Both are created at
/// construction, so neither is null before an Update.
/// </summary>
public class MadiInOutInterfaceDto
{
    public MadiAudioInterfaceInputStatusDto InputStatus { get; set; } = new();
    public MadiAudioInterfaceOutputStatusDto OutputStatus { get; set; } = new();
}

public class MadiAudioInterfaceInputStatusDto : AudioInterfaceInputStatusDto
{
    public int Channels { get; set; }
    public bool Mute { get; set; }
    public bool IsFewerChannels { get; set; }
}

public class MadiAudioInterfaceOutputStatusDto : AudioInterfaceOutputStatusDto
{
    public bool Mute { get; set; }
    public int Channels { get; set; }
}

/// <summary>
/// Generic interface counterpart of the MADI DTO. Its Update carries only sample rate, state, clock
/// source and fallback.
/// </summary>
public class AudioInterfaceDto
{
    public AudioInterfaceInputStatusDto InputStatus { get; set; } = new();
    public AudioInterfaceOutputStatusDto OutputStatus { get; set; } = new();
    public AudioInterfaceClockStatusDto ClockStatus { get; set; } = new();

    public void Update(AudioInterface audioInterface)
    {
        var parsedClockSource =
            Enum.TryParse(audioInterface?.OutputStatus?.ClockSource, out AudioInterfaceSource outputClockSource)
                ? outputClockSource
                : AudioInterfaceSource.Unavailable;
        var parsedInputState = Enum.TryParse(audioInterface?.InputStatus?.Status, out AudioInterfaceState inputState)
            ? inputState
            : AudioInterfaceState.Unavailable;
        var parsedState = Enum.TryParse(audioInterface?.OutputStatus?.Status, out AudioInterfaceState outputState)
            ? outputState
            : AudioInterfaceState.Unavailable;

        InputStatus = new AudioInterfaceInputStatusDto
        {
            SampleRate = audioInterface?.InputStatus?.SampleRate ?? 0,
            State = parsedInputState
        };

        OutputStatus = new AudioInterfaceOutputStatusDto
        {
            ClockSource = parsedClockSource,
            IsFallback = audioInterface?.OutputStatus?.IsFallback ?? false,
            SampleRate = audioInterface?.OutputStatus?.SampleRate ?? 0,
            State = parsedState
        };
    }
}

public class AudioInterfaceOutputStatusDto
{
    public AudioInterfaceSource ClockSource { get; set; }
    public bool IsFallback { get; set; }
    public int SampleRate { get; set; }
    /// <summary>
    /// A freshly constructed status reads Unlocked. A status rebuilt by Update reads Unavailable
    /// when parsing fails, so the two defaults differ.
    /// </summary>
    public AudioInterfaceState State { get; set; } = AudioInterfaceState.Unlocked;
}

public class AudioInterfaceInputStatusDto
{
    public int SampleRate { get; set; }
    public AudioInterfaceState State { get; set; } = AudioInterfaceState.Unlocked;
}

/// <summary>
/// Network audio interface status. Unlike the other Update methods, its Update assigns fields in
/// place and does not create new objects.
/// </summary>
public class AudioInterfaceNetworkDto
{
    public AudioNetworkType AudioNetworkType { get; set; }
    public AudioInterfaceState State { get; set; } = AudioInterfaceState.Unlocked;
    public bool Mute { get; set; }
    public int SampleRate { get; set; }
    public AudioInterfaceClockStatusDto ClockStatus { get; set; } = new();

    /// <summary>
    /// The network type falls back to None and the state falls back to Unavailable. A null source
    /// gives sample rate 0 and mute false.
    /// </summary>
    public void Update(AudioInterfaceNetwork audioNetwork)
    {
        var parsedAudioNetworkType =
            Enum.TryParse(audioNetwork?.AudioNetworkType, out AudioNetworkType audioNetworkType)
                ? audioNetworkType
                : AudioNetworkType.None;
        var uiInterfaceState = Enum.TryParse(audioNetwork?.Status, out AudioInterfaceState interfaceState)
            ? interfaceState
            : AudioInterfaceState.Unavailable;

        AudioNetworkType = parsedAudioNetworkType;
        State = uiInterfaceState;
        SampleRate = audioNetwork?.SampleRate ?? 0;
        Mute = audioNetwork?.Mute ?? false;
    }
}

/// <summary>
/// Clock status of an audio interface.
/// </summary>
public class AudioInterfaceClockStatusDto
{
    public bool SampleRateSupported { get; set; }
    public AudioInterfaceState State { get; set; }
    public double SampleRate { get; set; }

    /// <summary>
    /// Needed by the "= new()" initialisers elsewhere. It leaves State at the enum's zero value and
    /// SampleRate at 0.
    /// </summary>
    public AudioInterfaceClockStatusDto()
    {
    }

    /// <summary>
    /// Unlike the Update methods, this reads clockStatus without a null check, so the caller must
    /// pass a non-null object.
    /// </summary>
    public AudioInterfaceClockStatusDto(AudioInterfaceClockStatus clockStatus)
    {
        State = Enum.TryParse(clockStatus.Status, out AudioInterfaceState state) ? state : AudioInterfaceState.Unavailable;
        // A missing source sample rate is stored as 0.
        SampleRate = clockStatus.SampleRate ?? 0;    
        SampleRateSupported = clockStatus.SampleRateSupported;
    }
}
