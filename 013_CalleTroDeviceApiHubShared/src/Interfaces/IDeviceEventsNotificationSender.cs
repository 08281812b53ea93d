/*
 * Events that report device changes for a base station, mostly in created, changed and deleted
 * triples for mobile terminals, audio links and pairable terminals. Deletions carry only an
 * integer id, while creations and changes carry the object. Most events take the full
 * BaseStationDto. Firmware, power supply, fan, temperature, pending action and license events take
 * only a base station id.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IDeviceEventsNotificationSender
{
    Task MobileTerminalsCreated(BaseStationDto baseStation, MobileTerminalDto mobileTerminalDto);

    Task MobileTerminalsChanged(BaseStationDto baseStation, MobileTerminalDto mobileTerminalDto);
    
    Task MobileTerminalsDeleted(
        BaseStationDto baseStation,
        int mtId);
    
    //AudioLinks

    Task AudioLinkCreated(
        BaseStationDto baseStation,
        AudioLinkDto audioLink);

    Task AudioLinkChanged(
        BaseStationDto baseStation,
        AudioLinkDto audioLink
    );

    Task AudioLinkDeleted(
        BaseStationDto baseStation,
        int audioLinkId
    );

    Task DeviceIdentifying(BaseStationDto baseStation);

    Task DevicePairing(
        BaseStationDto baseStation);

    Task PairableMtCreated(
        BaseStationDto baseStation,
        PairableDeviceDto pairableMt);

    Task PairableMtChanged(
        BaseStationDto baseStation,
        PairableDeviceDto pairableMt);

    Task PairableMtRemoved(
        BaseStationDto baseStation,
        int resourceId);
    
    Task AntennaPortChanged(
        BaseStationDto baseStation,
        AntennaPort antennaPort);

    Task AudioInputChanged(BaseStationDto baseStation);

    Task AudioInterfaceMadi1Changed(BaseStationDto baseStation);

    Task AudioInterfaceMadi2Changed(BaseStationDto baseStation);

    Task AudioInterfaceNetworkChanged(BaseStationDto baseStation);

    Task AudioInterfaceWordClockChanged(BaseStationDto baseStation);
    
    Task AudioOutputChanged(BaseStationDto baseStation);


    Task DeviceSiteChanged(BaseStationDto baseStation);

    /// <summary>
    /// This is the only event here with no base station argument: just the scan result is passed.
    /// </summary>
    Task FrequencyScanChanged(FrequencyScanLiveDataResult frequencyScan);

    Task MtFirmwareUpdate(BaseStationDto baseStation);

    Task FirmwareUpdate(int baseStationId, FirmwareInfo firmwareUpdateInfo);

    Task NetworkAdapterChanged(
        BaseStationDto baseStation);

    /// <summary>
    /// The RF channel argument is named as a diff, so what it holds is up to the caller.
    /// </summary>
    Task RfChannelChanged(
        BaseStationDto baseStation,
        RfChannel diffRfChannel);

    Task PsuStateChanged(int baseStationId, PowerSupply powerSupply);

    /// <summary>
    /// The fan id is passed next to the Fan value, so a listener can tell which of several fans
    /// changed.
    /// </summary>
    Task FanStateChanged(int baseStationId, int fanId, Fan fan);

    Task TemperatureStateChanged(int baseStationId, Temperature temperature);

    Task PendingActionChanged(int baseStationId, PendingActionDto pendingAction);

    Task LicenseChanged(int baseStationId, LicenseEntitlementDto license);

    Task OverallDeviceStateChanged(BaseStationDto baseStation, OverallDeviceState state);

    Task AntennaPortMismatched(BaseStationDto baseStation, AntennaPort updateAntennaPort);

    /// <summary>
    /// Interference changes send only the port identifier and the new severity, not the whole port.
    /// </summary>
    Task AntennaPortInterferenceChanged(
        BaseStationDto baseStation,
        AntennaPortIdentifier id,
        Interference.Severity severity);
}
