/*
 * Messages of a device matching process: its state changed, or the configuration of the device
 * differs from the production's (Results lists the differences).
 */
namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public record MatchingStateChanged(Guid ProcessId, string? Status, string? ErrorCode, int DeviceId);

public record ConfigMismatchDetectedData(Guid ProcessId, int ProductionId, int DeviceId, IEnumerable<object> Results);
