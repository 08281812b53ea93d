/*
 * Holds the in-memory state of one base station: its two RF channels, antenna ports, paired and
 * pairable mobile terminals, audio links, inputs, outputs, audio interfaces, health, firmware and
 * license. Incoming changes are applied by looking up the existing entry by its id, index or uid
 * and either calling Update on it or appending the new object; most such methods return an
 * OperationType that tells the caller whether a create, update, delete or nothing happened.
 * Antenna binding changes drive the RF channels: binding an antenna enables its channel, and
 * unbinding the last antenna of a channel disables it. Creating and updating mobile terminals is
 * serialised through a private lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class BaseStationDto
{
    public const string DefaultDeviceModel = "BaseStation";
    public const AudioChannelSource DefaultAudioChannelSource = AudioChannelSource.Dante;
    public const int NewBaseStationId = -1;

    public int Id { get; set; }
    public int ProductionId { get; set; }
    public string? DeviceModel { get; set; }
    public string? DeviceName { get; set; }
    public string? IpAddress { get; set; }
    public string? Serial { get; set; }
    public bool Identifying { get; set; }
    public bool PairingEnabled { get; set; }
    public int? PairingProgress { get; set; }

    /// <summary>
    /// Filled by the constructor with exactly two channels, RfChannel0 and RfChannel1. No method
    /// here adds or removes entries; they are only updated, enabled or disabled.
    /// </summary>
    public List<RfChannel> RfChannels { get; private set; }
    public AudioChannelSource DefaultAudioInputInterface { get; set; }

    public string Gateway { get; set; }
    public string NetMask { get; set; }
    public FirmwareInfo? FirmwareInfo { get; set; }
    private const string MainNetworkAdapterName = "Control";
    private const string DefaultSerial = "Unknown";

    /// <summary>
    /// Taken by CreatePlaceholderMtWithUid and AddOrUpdateMt so that the lookup by uid, the id
    /// generation and the append happen as one step. Other members that read or change
    /// MobileTerminals do not take it.
    /// </summary>
    private readonly object _terminalsLock = new();

    public RfRestrictionsDto RfRestrictions { get; set; } = new();
    public List<AntennaPort> AntennaPorts { get; private set; } = [];

    public List<PairableDeviceDto> PairableDevices { get; set; } = [];
    public List<MobileTerminalDto> MobileTerminals { get; set; } = [];
    public List<AudioLinkDto> AudioLinks { get; set; } = [];

    /// <summary>
    /// Tracks firmware update state for MTs managed by this base station.
    /// Initialized to Idle.
    /// </summary>
    public Models.MtFirmwareUpdateState? MtFirmwareUpdateState { get; set; } = Models.MtFirmwareUpdateState.Idle;

    public List<AudioInputDto> AudioInputs { get; set; } = [];
    public List<AudioOutputDto> AudioOutputs { get; set; } = [];
    public MadiAudioInterfaceDto Madi1 { get; set; } = new();
    public MadiAudioInterfaceDto Madi2 { get; set; } = new();
    public AudioInterfaceDto WordClock { get; set; } = new();
    public AudioInterfaceNetworkDto AudioInterfaceNetwork { get; set; } = new();

    public LicenseEntitlementDto License { get; set; } = new();

    public OverallDeviceState State { get; private set; }
    public Health Health { get; set; } = new();
    public List<RfScanConfigDto> RfScanConfiguration { get; set; } = [];

    /// <summary>
    /// Every new instance starts in the Initializing state with placeholder firmware text, an
    /// "Unknown" serial and empty network strings. These values stay until the matching Update
    /// methods replace them.
    /// </summary>
    public BaseStationDto()
    {
        DeviceModel = DefaultDeviceModel;
        RfChannels = CreateRfChannels();
        DefaultAudioInputInterface = AudioChannelSource.Dante;
        Identifying = false;
        PairingEnabled = false;

        Serial = DefaultSerial;
        DeviceName = string.Empty;
        IpAddress = string.Empty;
        Gateway = string.Empty;
        NetMask = string.Empty;

        State = new OverallDeviceState(DeviceState.Initializing);
        FirmwareInfo = new FirmwareInfo("Idle")
        {
            DeviceVersion = DefaultSerial,
            DanteVersion = DefaultSerial,
            Progress = 0,
            LastStatus = "None",
            LastStatusDetailed = "None"
        };
    }

    /// <summary>
    /// Runs the default constructor first so that the two channels exist. The given list can then
    /// only change them; it cannot add channels.
    /// </summary>
    public BaseStationDto(List<RfChannel> rfChannels) : this()
    {
        UpdateRfChannels(rfChannels);
    }

    private static List<RfChannel> CreateRfChannels()
    {
        return
        [
            new RfChannel(RfChannelIdentifier.RfChannel0),
            new RfChannel(RfChannelIdentifier.RfChannel1)
        ];
    }

    /// <summary>
    /// Matches by Id against the two existing channels. Incoming channels with any other id are
    /// ignored, and a null list leaves everything unchanged.
    /// </summary>
    public void UpdateRfChannels(List<RfChannel> rfChannels)
    {
        if (rfChannels == null)
        {
            return;
        }

        foreach (var rfChannel in RfChannels)
        {
            var diffRfChannel = rfChannels.Find(x => x.Id == rfChannel.Id);
            if (diffRfChannel != null)
            {
                rfChannel.Update(diffRfChannel);
            }
        }
    }

    /// <summary>
    /// Throws if the channel is unknown. The channel stays in the list: it is unbound, disabled and
    /// reset to its default frequency rather than deleted.
    /// </summary>
    public void RemoveRfChannel(RfChannelIdentifier rfChannelId)
    {
        var rfChannel = RfChannels.Find(rf => rf.Id.RfChannelId == rfChannelId.RfChannelId);
        ArgumentNullException.ThrowIfNull(rfChannel, nameof(rfChannel));

        // Only ports whose first binding points at this channel are touched. Bindings at later
        // positions are not checked.
        var boundAntennaBindings = AntennaPorts
            .Where(x => x.Bindings.Count != 0 && x.Bindings[0].Binding.Value == rfChannelId.RfChannelId)
            .Select(a => a.Bindings);
        foreach (var bindings in boundAntennaBindings)
        {
            bindings[0].Binding.Unbind();
        }

        rfChannel.DisableRfChannel();
        rfChannel.SetDefaultFrequency();
    }

    public RfChannel UpdateRfChannel(RfChannel diffRfChannel)
    {
        var rfChannel = RfChannels.Find(x => x.Id.RfChannelId == diffRfChannel.Id.RfChannelId);
        ArgumentNullException.ThrowIfNull(rfChannel, nameof(rfChannel));
        rfChannel.Update(diffRfChannel);
        return rfChannel;
    }

    /// <summary>
    /// Shared by EnableRfChannel and DisableRfChannel. An id that matches neither channel raises
    /// ArgumentNullException rather than returning null.
    /// </summary>
    private RfChannel GetRfChannelById(int rfChannelId)
    {
        var rfChannel = RfChannels.Find(x => x.Id.RfChannelId == rfChannelId);
        ArgumentNullException.ThrowIfNull(rfChannel, nameof(rfChannel));
        return rfChannel;
    }

    public RfChannel DisableRfChannel(int rfChannelId)
    {
        var rfChannel = GetRfChannelById(rfChannelId);
        rfChannel.DisableRfChannel();
        return rfChannel;
    }

    public RfChannel EnableRfChannel(int rfChannelId)
    {
        var rfChannel = GetRfChannelById(rfChannelId);
        rfChannel.EnableRfChannel();
        return rfChannel;
    }

    /// <summary>
    /// A channel counts as active when at least one Initialized antenna port has any binding to it
    /// and the channel is not muted. A channel missing from the list is treated as unmuted, so the
    /// result then depends only on the antennas.
    /// </summary>
    private bool IsChannelActive(RfChannelIdentifier rfChannelIdentifier)
    {
        var isChannelActive = AntennaPorts.Exists(x =>
            x.State == AntennaPortState.Initialized &&
            x.Bindings?.Exists(bind => bind.Binding.Value == rfChannelIdentifier.RfChannelId) == true);

        var isRfChannelMuted = RfChannels
            .Find(x => x.Id.RfChannelId == rfChannelIdentifier.RfChannelId)?.RfMute ?? false;

        return isChannelActive && !isRfChannelMuted;
    }

    /// <summary>
    /// Capacity comes only from how many of the two channels are active. For example, channel 0
    /// active and channel 1 muted gives 128, both active gives 256, and neither gives 0.
    /// </summary>
    public int GetMaxCapacity()
    {
        var isChannel0Active = IsChannelActive(new RfChannelIdentifier(RfChannelIdentifier.RfChannel0));
        var isChannel1Active = IsChannelActive(new RfChannelIdentifier(RfChannelIdentifier.RfChannel1));

        if (isChannel0Active && isChannel1Active) return 256;
        if (isChannel0Active || isChannel1Active) return 128;
        return 0;
    }

    /// <summary>
    /// A channel with a high frequency set may only bind a OneG4 antenna, and one with a low
    /// frequency only a Uhf antenna. A channel with neither frequency set, or a port with no Type,
    /// yields false. An unknown channel or port throws.
    /// </summary>
    public bool CanBindAntennaWithChannel(RfChannelIdentifier rfChannelIdentifier, AntennaPortIdentifier antennaPortIdentifier)
    {
        var rfChannel = RfChannels.Find(rf => rf.Id.RfChannelId == rfChannelIdentifier.RfChannelId);
        ArgumentNullException.ThrowIfNull(rfChannel, nameof(rfChannel));

        var antennaPort = AntennaPorts.Find(ap => ap.Id.Value == antennaPortIdentifier.Value);
        ArgumentNullException.ThrowIfNull(antennaPort, nameof(antennaPort));

        if (rfChannel.HasHighFrequencySet())
            return antennaPort.Type?.Value == AntennaType.OneG4;

        return rfChannel.HasLowFrequencySet() && antennaPort.Type?.Value == AntennaType.Uhf;
    }

    /// <summary>
    /// Replaces the whole list reference without any enable or disable logic, unlike
    /// AddOrUpdateAntennaPort. Null is ignored.
    /// </summary>
    public void UpdateAntennas(List<AntennaPort>? antennaPorts)
    {
        if (antennaPorts == null)
        {
            return;
        }

        AntennaPorts = antennaPorts;
    }

    /// <summary>
    /// SingleOrDefault throws if two ports share the same id. The channel side effects run before
    /// currentAntennaPort.Update. This order lets DisableRfChannelWhenLastAntennaRemoved still see
    /// the port's old binding.
    /// </summary>
    public AntennaPort AddOrUpdateAntennaPort(AntennaPort antennaPort)
    {
        var currentAntennaPort = AntennaPorts.SingleOrDefault(ap => ap.Id.Value == antennaPort.Id.Value);

        if (currentAntennaPort?.Bindings != null)
        {
            // A transition from unbound to bound enables the newly bound channel. A port that was
            // already bound and is merely rebound does not trigger this branch.
            if (antennaPort.Bindings?.Count > 0 && !currentAntennaPort.Bindings[0].Binding.IsSet && antennaPort.Bindings[0].Binding.IsSet)
            {
                EnableRfChannel(antennaPort.Bindings[0].Binding.Value);
            }

            // A binding value of -1 in the incoming port is taken as an unbind request.
            if (antennaPort.Bindings?.Count > 0 && antennaPort.Bindings[0].Binding.Value == -1)
            {
                DisableRfChannelWhenLastAntennaRemoved(antennaPort, currentAntennaPort);
            }

            currentAntennaPort.Update(antennaPort);

            return currentAntennaPort;
        }

        // A port not seen before is appended as given, and its channel is enabled if its first
        // binding is set.
        AntennaPorts.Add(antennaPort);
        if (antennaPort.Bindings != null && antennaPort.Bindings.Count > 0)
        {
            if (antennaPort.Bindings[0].Binding.IsSet)
            {
                EnableRfChannel(antennaPort.Bindings[0].Binding.Value);
            }
        }

        return antennaPort;
    }

    /// <summary>
    /// Reads only the first binding of each port and collapses duplicates. For example, three ports
    /// bound to channel 0 and one to channel 1 yield two identifiers.
    /// </summary>
    public IEnumerable<RfChannelIdentifier> GetRfChannelIdentifiersBoundToAntennas()
    {
        return AntennaPorts
            .Where(ap => ap.Bindings[0].Binding.IsSet)
            .Select(ap => new RfChannelIdentifier(ap.Bindings[0].Binding.Value))
            .Distinct();
    }

    /// <summary>
    /// The list of bindings still contains currentAntennaPort's old binding, because the caller has
    /// not yet applied the update. That binding is itself counted in antennasBindedToSameRfChannel.
    /// </summary>
    public void DisableRfChannelWhenLastAntennaRemoved(AntennaPort antennaPort, AntennaPort currentAntennaPort)
    {
        var antennasBindedToSameRfChannel = AntennaPorts.SelectMany(ap => ap.Bindings)
            .Where(b => b.Binding.IsSet && b.Binding.Value == currentAntennaPort.Bindings[0].Binding.Value);

        if (ShouldDisableRfChannelOnAntennaUnbind(antennaPort, currentAntennaPort, antennasBindedToSameRfChannel))
        {
            DisableRfChannel(currentAntennaPort.Bindings[0].Binding.Value);
        }

        // Runs whether or not the channel above was disabled, so a channel that has lost all its
        // antennas may also be switched off here.
        DisableUnusedRfChannel();
    }

    private static bool ShouldDisableRfChannelOnAntennaUnbind(
        AntennaPort antennaPort,
        AntennaPort currentAntennaPort,
        IEnumerable<AntennaPortBinding> antennasBindedToSameRfChannel)
    {
        if (antennaPort.Bindings[0].Binding.IsSet)
        {
            return false;
        }

        // Because the unbinding port's own old binding is still counted, a second entry means
        // another antenna is still bound to the channel, so the channel must stay enabled.
        if (antennasBindedToSameRfChannel.Skip(1).Any())
        {
            return false;
        }

        // The old binding value is read as an AntennaPortBindingType. The NullChannel and
        // ScanChannel values never cause a disable.
        var rfChannelBindingType = (AntennaPortBindingType)currentAntennaPort.Bindings[0].Binding.Value;
        if (rfChannelBindingType is AntennaPortBindingType.NullChannel or AntennaPortBindingType.ScanChannel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With both channels or none bound there is nothing to do. With exactly one bound, the other
    /// of the two is disabled. For example, if only RfChannel0 has antennas, RfChannel1 is
    /// disabled.
    /// </summary>
    private void DisableUnusedRfChannel()
    {
        var antennaRfChannelIdentifiers = GetRfChannelIdentifiersBoundToAntennas().ToList();

        // Only disable if one RfChannel is bound to antennas
        if (antennaRfChannelIdentifiers.Count != 1)
        {
            return;
        }

        var activeRfChannel = antennaRfChannelIdentifiers[0];
        var unusedRfChannel = activeRfChannel.RfChannelId == RfChannelIdentifier.RfChannel0 ? RfChannelIdentifier.RfChannel1 : RfChannelIdentifier.RfChannel0;
        DisableRfChannel(unusedRfChannel);
    }

    /// <summary>
    /// Returns the lowest index from 0 to 254 that no audio link uses, since Enumerable.Range(0,
    /// 255) ends at 254. For example, used indices 0, 1 and 3 give 2. When all 255 are taken the
    /// result carries -1.
    /// </summary>
    public AudioLinkIdentifier GetNextAudioLinkIdentifier()
    {
        var allAudioLinkIds = Enumerable.Range(0, 255);
        var audioLinkId = 0;

        var usedAudioLinkIds = AudioLinks.ConvertAll(x => x.Index);
        if (usedAudioLinkIds.Count == 0)
        {
            return new AudioLinkIdentifier(audioLinkId);
        }

        var freeAudioLinkIds = allAudioLinkIds.Except(usedAudioLinkIds).ToList();
        if (freeAudioLinkIds.Count > 0)
        {
            audioLinkId = freeAudioLinkIds[0];
            return new AudioLinkIdentifier(audioLinkId);
        }

        return new AudioLinkIdentifier(-1);
    }

    /// <summary>
    /// Matches by Index. SingleOrDefault throws if the list already holds two links with that
    /// index.
    /// </summary>
    public OperationType AddOrUpdateAudioLink(AudioLinkDto audioLink)
    {
        var currentAudioLink = AudioLinks.SingleOrDefault(al => al.Index == audioLink.Index);
        if (currentAudioLink == null)
        {
            AudioLinks.Add(audioLink);
            return OperationType.Create;
        }

        currentAudioLink.Update(audioLink);
        return OperationType.Update;
    }

    /// <summary>
    /// An unknown index returns None instead of throwing, so callers can tell a real delete apart
    /// from a no-op.
    /// </summary>
    public OperationType RemoveAudioLink(int index)
    {
        var audioLink = AudioLinks.SingleOrDefault(al => al.Index == index);
        if (audioLink != null)
        {
            AudioLinks.Remove(audioLink);
            return OperationType.Delete;
        }

        return OperationType.None;
    }

    /// <summary>
    /// Only the IEM side is counted; microphone links are not considered. Two terminals with
    /// IemAudiolinkId 5 make link 5 grouped, while one does not.
    /// </summary>
    public bool IsAudioLinkGrouped(int index)
    {
        var mtForAudioLink = MobileTerminals
            .Where(mt => mt.IemAudiolinkId == index);

        //if more than one mt is connected to the audio link
        return mtForAudioLink.Count() > 1;
    }

    public bool IsAudioLinkInUse(int audioLinkIndex)
    {
        if (audioLinkIndex == -1) return false; //Index not set is a election to unbind the AudioLink 
        // A link counts as in use if any terminal references it through either its IEM or its
        // microphone id.
        return MobileTerminals.Exists(x => x.IemAudiolinkId == audioLinkIndex || x.MicAudiolinkId == audioLinkIndex);
    }

    /// <summary>
    /// Lazily evaluated, so the result reflects AudioLinks and MobileTerminals at the time of
    /// enumeration. Removing links while enumerating it would modify the list being iterated.
    /// </summary>
    public IEnumerable<AudioLinkDto> GetOrphanedAudioLinks()
    {
        return AudioLinks.Where(x => !IsAudioLinkInUse(x.Index));
    }

    /// <summary>
    /// Ids start at 1 and continue from the current maximum, so gaps are not filled. For example,
    /// terminals with ids 1 and 4 give 5, and removing the terminal with id 4 would let the next
    /// call return 4 again.
    /// </summary>
    private int GenerateMobileTerminalId()
    {
        // Computes next available linear id. High availability may reuse an old id.
        if (MobileTerminals.Count == 0)
        {
            return 1;
        }

        return MobileTerminals.MaxBy(mt => mt.MobileTerminalId)!.MobileTerminalId + 1;
    }

    /// <summary>
    /// Idempotent per uid: a second call with the same uid returns the terminal already stored
    /// instead of creating another.
    /// </summary>
    public MobileTerminalDto CreatePlaceholderMtWithUid(int uid)
    {
        lock (_terminalsLock)
        {
            var existingMt = MobileTerminals.SingleOrDefault(mt => mt.MtUid == uid);
            if (existingMt != null)
            {
                return existingMt;
            }

            var newMt = new MobileTerminalDto
            {
                // Initialize new mobile terminal
                // An unknown MT gets a newly generated ID
                MobileTerminalId = GenerateMobileTerminalId(),
                MtUid = uid
            };
            MobileTerminals.Add(newMt);
            return newMt;
        }
    }

    public (MobileTerminalDto MobileTerminal, OperationType OperationType) AddOrUpdateMt(MobileTerminalDto dto)
    {
        lock (_terminalsLock)
        {
            var mobileTerminal = MobileTerminals.SingleOrDefault(mt => mt.MtUid == dto.MtUid);
            if (mobileTerminal != null)
            {
                // An existing terminal with id 0 gets a generated id before the update is applied.
                // This call is made while the lock is held.
                if (mobileTerminal.MobileTerminalId == 0)
                {
                    mobileTerminal.MobileTerminalId = GenerateMobileTerminalId();
                }

                mobileTerminal.Update(dto);
                return (mobileTerminal, OperationType.Update);
            }

            // The with expression stores a copy carrying the generated id. The caller's dto keeps
            // its own id, so callers must use the returned instance.
            var dtoWithId = dto with { MobileTerminalId = GenerateMobileTerminalId() };
            MobileTerminals.Add(dtoWithId);
            return (dtoWithId, OperationType.Create);
        }
    }

    // Must be run under lock
    public (MobileTerminalDto MobileTerminal, OperationType OperationType) RemoveMobileTerminal(int uid)
    {
        // Does not take _terminalsLock itself. When no terminal has the uid, the tuple carries
        // null together with None.
        var mobileTerminal = MobileTerminals.SingleOrDefault(mt => mt.MtUid == uid);
        if (mobileTerminal != null)
        {
            MobileTerminals.Remove(mobileTerminal);
            return (mobileTerminal, OperationType.Delete);
        }

        return (mobileTerminal, OperationType.None);
    }


    public (PairableDeviceDto PairableDeviceDto, OperationType OperationType) AddOrUpdatePairableMt(PairableDeviceDto pairableDeviceDto)
    {
        // Uses Find, which takes the first match, while RemovePairableMt uses SingleOrDefault,
        // which throws when two devices share a uid.
        var pairableDevice = PairableDevices.Find(pd => pd.Uid == pairableDeviceDto.Uid);

        if (pairableDevice != null)
        {
            pairableDevice.Update(pairableDeviceDto);
            return (pairableDevice, OperationType.Update);
        }

        PairableDevices.Add(pairableDeviceDto);
        return (pairableDeviceDto, OperationType.Create);
    }

    public OperationType RemovePairableMt(int uid)
    {
        var pairableDevice = PairableDevices.SingleOrDefault(mt => mt.Uid == uid);

        if (pairableDevice != null)
        {
            PairableDevices.Remove(pairableDevice);

            return OperationType.Delete;
        }

        return OperationType.None;
    }

    public AudioInputDto UpdateAudioInput(AudioInputDto? audioInput)
    {
        // A null argument matches no entry, so it ends in the ArgumentNullException named "input",
        // as an unknown index does.
        var baseStationAudioInput = AudioInputs.SingleOrDefault(ai => ai.Index == audioInput?.Index);
        ArgumentNullException.ThrowIfNull(baseStationAudioInput, "input");

        baseStationAudioInput.Update(audioInput);
        return baseStationAudioInput;
    }

    /// <summary>
    /// Example: with five inputs and a stereo request, indices 0 and 2 are tried as pairs. At 4 the
    /// loop stops because 4 + 2 exceeds 5, and the result is -1. A mono request with input 0 taken
    /// and input 1 free returns 1. An input counts as free when its IemAudioLink is -1.
    /// </summary>
    public int GetFreeInputIndex(bool isStereo)
    {
        // The AudioInputs list is dynamically rearranged to ensure stereo pairs are always stored at even indices.
        // When a stereo AudioInput is created, it is placed at an even index, and the list is adjusted so that stereo pairs always start at even indexes.
        // This requires searching for free audio input indexes in increments of one for mono and two for stereo, ensuring that stereo pairs start at an even index, even if that index is higher than necessary.

        var increment = isStereo ? 2 : 1;
        var availableIndex = 0;
        while (availableIndex + increment <= AudioInputs.Count)
        {
            var input = AudioInputs[availableIndex];
            if (isStereo)
            {
                var nextInput = AudioInputs[availableIndex + 1];
                if (input.IemAudioLink == -1 &&
                    nextInput.IemAudioLink == -1)
                {
                    return availableIndex;
                }
            }
            else
            {
                if (input.IemAudioLink == -1)
                {
                    return availableIndex;
                }
            }

            availableIndex += increment;
        }

        return -1;
    }

    public AudioOutputDto UpdateAudioOutput(AudioOutputDto audioOutputDto)
    {
        var currentOutput = AudioOutputs.SingleOrDefault(op => op.Index == audioOutputDto.Index);
        ArgumentNullException.ThrowIfNull(currentOutput, "audioOutput");
        currentOutput.Update(audioOutputDto);

        return currentOutput;
    }

    /// <summary>
    /// Returns the first output whose MicAudioLink is -1, or -1 when all are taken or the list is
    /// empty.
    /// </summary>
    public int GetFreeOutputIndex()
    {
        for (var i = 0; i < AudioOutputs.Count; i++)
        {
            if (AudioOutputs[i].MicAudioLink == -1)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A null interface leaves Madi1 untouched and returns it, so callers always receive the
    /// current object.
    /// </summary>
    public MadiAudioInterfaceDto UpdateAudioInterfaceMadi1(MadiAudioInterface? audioInterface)
    {
        if (audioInterface == null)
        {
            return Madi1;
        }

        Madi1.Update(audioInterface);
        return Madi1;
    }

    /// <summary>
    /// Replaces only the clock status. The rest of the interface state stays as it was. The Madi2,
    /// WordClock and network overloads below follow the same pattern.
    /// </summary>
    public MadiAudioInterfaceDto UpdateAudioInterfaceMadi1(AudioInterfaceClockStatus clockStatus)
    {
        Madi1.ClockStatus = new AudioInterfaceClockStatusDto(clockStatus);
        return Madi1;
    }

    public MadiAudioInterfaceDto UpdateAudioInterfaceMadi2(MadiAudioInterface? audioInterface)
    {
        if (audioInterface == null)
        {
            return Madi2;
        }

        Madi2.Update(audioInterface);
        return Madi2;
    }

    public MadiAudioInterfaceDto UpdateAudioInterfaceMadi2(AudioInterfaceClockStatus clockStatus)
    {
        Madi2.ClockStatus = new AudioInterfaceClockStatusDto(clockStatus);
        return Madi2;
    }

    public AudioInterfaceDto UpdateAudioInterfaceWordClock(AudioInterface? audioInterface)
    {
        if (audioInterface == null)
        {
            return WordClock;
        }

        WordClock.Update(audioInterface);
        return WordClock;
    }

    public AudioInterfaceDto UpdateAudioInterfaceWordClock(AudioInterfaceClockStatus clockStatus)
    {
        WordClock.ClockStatus = new AudioInterfaceClockStatusDto(clockStatus);
        return WordClock;
    }

    public void UpdateAudioInterfaceNetwork(AudioInterfaceNetwork audioInterfaceNetwork)
    {
        AudioInterfaceNetwork.Update(audioInterfaceNetwork);
    }

    public void UpdateAudioInterfaceNetwork(AudioInterfaceClockStatus clockStatus)
    {
        AudioInterfaceNetwork.ClockStatus = new AudioInterfaceClockStatusDto(clockStatus);
    }

    public void UpdateNetworkSettings(List<NetworkAdapterDto>? networkAdapters)
    {
        if (networkAdapters == null || networkAdapters.Count == 0)
        {
            return;
        }

        // Single throws if the list has no adapter named "Control" or has more than one. Adapters
        // under other names are ignored.
        var adapter = networkAdapters.Single(x => x.Name == MainNetworkAdapterName);
        if (adapter.Ipv4 == null)
        {
            return;
        }

        // Null fields become empty strings, which keeps these properties non-null as the
        // constructor set them.
        Gateway = adapter.Ipv4.Gateway ?? "";
        NetMask = adapter.Ipv4.NetMask ?? "";
        IpAddress = adapter.Ipv4.Address ?? "";
    }

    /// <summary>
    /// Every terminal is marked disconnected with the current local time as its last connection,
    /// and every antenna port is reset. RF channels and audio state are left as they are.
    /// </summary>
    public void SetToOfflineState()
    {
        foreach (var mobileTerminal in MobileTerminals)
        {
            mobileTerminal.Connected = false;
            mobileTerminal.LastConnected = DateTimeOffset.Now;
        }

        foreach (var antennaPort in AntennaPorts)
        {
            antennaPort.SetToNoneState();
        }
    }

    public void UpdateBaseStationState(OverallDeviceState state)
    {
        State = state;
    }

    public void UpdateFanState(int fanId, Fan fanState)
    {
        // Fan ids are one-based: fanId 1 updates Fans[0]. An id of 0 or beyond the list throws.
        Health.Fans[fanId - 1].State = fanState.State;
    }

    public void UpdateTemperature(Temperature temperature)
    {
        Health.Temperature.State = temperature.State;
    }

    public void UpdatePowerSupply(PowerSupply powerSupply)
    {
        Health.PowerSupply.Psu1 = powerSupply.Psu1;
        Health.PowerSupply.Psu2 = powerSupply.Psu2;
    }

    public void UpdateFirmwareInfo(FirmwareInfo firmwareInfo)
    {
        FirmwareInfo = firmwareInfo;
    }

    public void UpdateLicense(LicenseEntitlementDto license)
    {
        // A null license is ignored and keeps the previous entitlement.
        if (license == null) return;

        License = license;
    }

    /// <summary>
    /// Created, Updated and Removed share the numeric values of Create, Update and Delete, so they
    /// compare equal. Enum.ToString on such a value may return either name.
    /// </summary>
    public enum OperationType
    {
        None = 0,
        Create = 1,
        Update = 2,
        Delete = 3,
        // Names the SSE event handlers use for the same operations.
        Created = Create,
        Updated = Update,
        Removed = Delete
    }
}
