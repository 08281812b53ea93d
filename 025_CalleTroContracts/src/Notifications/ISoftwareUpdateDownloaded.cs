/*
 * Published when a software update has been downloaded; the notification hub consumes it and
 * carries no data from it.
 */
namespace CalleTro.Contracts.Notifications;

public interface ISoftwareUpdateDownloaded;
