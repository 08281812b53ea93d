/*
 * Declares awaitable event callbacks for device property changes and for frequency scan live data
 * and settings, each taking one result object.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;

namespace CalleTro.DeviceApiHub.Hubs;

public interface IDeviceApiEventHub
{
    Task DevicePropertyChanged(DpcBaseStationDto propertyChangedResult);

    Task FrequencyScanLiveData(FrequencyScanLiveDataResult frequencyScanLiveDataResult);
    Task FrequencyScanSettings(FrequencyScanConfigResult frequencyScanSettingsResult);

}
