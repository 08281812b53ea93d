/*
 * Immutable positional record holding a single Visual flag, compared by value.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public record DeviceIdentification(bool Visual);
