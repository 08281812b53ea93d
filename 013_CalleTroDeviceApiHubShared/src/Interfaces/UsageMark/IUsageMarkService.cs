/*
 * Starts and stops sending an in-use mark to one IP address; stopping is awaitable.
 */
namespace CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;

public interface IUsageMarkService
{
    void StartSendingInUseMark(string ipAddress);

    Task StopSendingInUseMark(string ipAddress);
}
