namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface INotificationService
{
    public Task SendDeviceLimitWarning(int capacity, string baseStationName, CancellationToken cancellationToken);
    
    public Task SendDeviceLimitError(int capacity, string baseStationName, CancellationToken cancellationToken);
    
    public Task SendDeviceConnectionEstablished(string baseStationName, CancellationToken cancellationToken);

    public Task SendReConnectingToDevice(string baseStationName, CancellationToken cancellationToken);

    public Task SendDeviceIsDisconnected(string baseStationName, CancellationToken cancellationToken);
    
    public Task SendDevicePropertyValidationError(string baseStationName, CancellationToken cancellationToken);
    
    public Task SendDeviceSubscriptionError(string baseStationName, CancellationToken cancellationToken);

    public Task SendPowerSupplyUnitWarning(
        string baseStationName,
        int psuNumber,
        CancellationToken cancellationToken);
    
    public Task SendPowerSupplyUnitError(string baseStationName, CancellationToken cancellationToken);
    
    public Task SendFanError(string baseStationName, int fanId, CancellationToken cancellationToken);
    
    public Task SendTemperatureWarning(string baseStationName, CancellationToken cancellationToken);
    
    public Task SendTemperatureError(string baseStationName, CancellationToken cancellationToken);
    
    public Task SendAntennaErrorState(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaLostWarning(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaLostError(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaBandMismatchError(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaUpdateSuccess(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaUpdateError(string baseStationName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendAntennaTypeMismatchError(string deviceName, string antennaId, CancellationToken cancellationToken);
    
    public Task SendMobileDeviceLowBatteryError(
        string baseStationName, 
        int mtUid, 
        string mobileDeviceName, 
        CancellationToken cancellationToken);
    
    public Task SendMobileDeviceSignalLossError(
        string baseStationName, 
        int mtUid, 
        string mobileDeviceName, 
        string audioChannelType,
        CancellationToken cancellationToken);
}
