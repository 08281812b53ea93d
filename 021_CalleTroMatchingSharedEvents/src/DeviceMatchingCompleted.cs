namespace CalleTro.Matching.Shared.Events;

/// <summary>
/// Published when a device has been matched to a production.
/// </summary>
/// <param name="ProductionId">The production the device was matched to</param>
/// <param name="DeviceId">The matched device ID</param>
/// <param name="IpAddress">IP address of the device</param>
public record DeviceMatchingCompleted(int ProductionId, int DeviceId, string IpAddress);
