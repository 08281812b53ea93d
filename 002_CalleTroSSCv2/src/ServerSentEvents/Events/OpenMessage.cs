/*
 * Shape of an open event's JSON payload: a session id and a resource path.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public record OpenMessage(string SessionUUID, string Path);
