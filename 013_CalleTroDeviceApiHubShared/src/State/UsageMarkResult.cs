/*
 * Outcome of marking one address in use; Error defaults to null.
 */
namespace CalleTro.DeviceApiHub.Shared.State;

public record UsageMarkResult(
    string IpAddress,
    bool IsSuccessful,
    string? Error = null);
