/*
 * Messages about the connection with a device: reachable again, connection lost, or its
 * certificate no longer matches the pinned key.
 */
namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public record DeviceAvailableToReconnect(string DeviceIp);

public record DeviceConnectionLostMessage;

public record CertificateNotValidMessage(string Ip);
