/*
 * Common type of the audio link created, changed and deleted messages.
 */
namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public interface IAudioLinkMessage;
