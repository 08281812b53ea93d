/*
 * User-facing alerts about a device, identified by its base station name string rather than by id.
 * The alerts cover capacity limits, connection lifecycle, property validation and subscription
 * errors, power supply, fan and temperature states, antenna problems and mobile terminal faults.
 * Every method accepts an optional cancellation token.
 */
namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface INotificationService
{
    /// <summary>
    /// Warning and error both pass the capacity figure with the name.
    /// </summary>
    public Task SendDeviceLimitWarning(int capacity, string baseStationName, CancellationToken cancellationToken = default);
    
    public Task SendDeviceLimitError(int capacity, string baseStationName, CancellationToken cancellationToken = default);
    
    public Task SendDeviceConnectionEstablished(string baseStationName, CancellationToken cancellationToken = default);

    /// <summary>
    /// Reconnecting, established and disconnected take only the name, so any attempt count or
    /// reason stays with the caller.
    /// </summary>
    public Task SendReConnectingToDevice(string baseStationName, CancellationToken cancellationToken = default);

    public Task SendDeviceIsDisconnected(string baseStationName, CancellationToken cancellationToken = default);
    
    public Task SendDevicePropertyValidationError(string baseStationName, CancellationToken cancellationToken = default);
    
    public Task SendDeviceSubscriptionError(string baseStationName, CancellationToken cancellationToken = default);

    /// <summary>
    /// Only the warning names the affected power supply number; the error carries just the base
    /// station name.
    /// </summary>
    public Task SendPowerSupplyUnitWarning(
        string baseStationName,
        int psuNumber,
        CancellationToken cancellationToken = default);
    
    public Task SendPowerSupplyUnitError(string baseStationName, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The fan error names one fan by id.
    /// </summary>
    public Task SendFanError(string baseStationName, int fanId, CancellationToken cancellationToken = default);
    
    public Task SendTemperatureWarning(string baseStationName, CancellationToken cancellationToken = default);
    
    public Task SendTemperatureError(string baseStationName, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// All antenna alerts pass the antenna id as a string, matching the string port ids of
    /// IDeviceCommunicationAdapter.
    /// </summary>
    public Task SendAntennaErrorState(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    public Task SendAntennaLostWarning(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    public Task SendAntennaLostError(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    public Task SendAntennaBandMismatchError(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    public Task SendAntennaUpdateSuccess(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    public Task SendAntennaUpdateError(string baseStationName, string antennaId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// This one names its first parameter deviceName instead of baseStationName.
    /// </summary>
    public Task SendAntennaTypeMismatchError(string deviceName, string antennaId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// A mobile terminal is identified by both its uid and its display name.
    /// </summary>
    public Task SendMobileDeviceLowBatteryError(
        string baseStationName, 
        int mtUid, 
        string mobileDeviceName, 
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The signal loss error also passes the audio channel type as a string.
    /// </summary>
    public Task SendMobileDeviceSignalLossError(
        string baseStationName, 
        int mtUid, 
        string mobileDeviceName, 
        string audioChannelType,
        CancellationToken cancellationToken = default);
}
