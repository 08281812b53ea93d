/*
 * Pairing state the device reports: enabled, and the progress of the pairing.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public record PairingEnable(bool Enable, int Progress);
