namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum TemperatureState
{
    None     = 0,
    Normal   = 1,
    Low      = 2,
    High     = 3,
    Critical = 4,
    // Names the handlers and the converter use for the same states.
    TooLow   = Low,
    warning  = High,
    error    = Critical,
}
