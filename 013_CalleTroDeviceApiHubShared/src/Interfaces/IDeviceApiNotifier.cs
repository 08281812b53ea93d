/*
 * Pushes device results outward: base station property-change snapshots, frequency scan live data
 * and scan settings. Each call takes an optional cancellation token that defaults to none.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IDeviceApiNotifier
{
    Task DevicePropertyChangedEvent(
        DpcBaseStationDto propertyChangedResult,
        CancellationToken cancellationToken = default);

    Task FrequencyScanLiveDataEvent(
        FrequencyScanLiveDataResult frequencyScanLiveDataResult,
        CancellationToken cancellationToken = default
    );
    
    Task FrequencyScanSettingsEvent(
        FrequencyScanConfigResult frequencyScanConfigResult,
        CancellationToken cancellationToken = default
    );
}
