/*
 * Carries the message for a failed stage production export.
 */
namespace CalleTro.Contracts.Notifications;

public class StageProductionExportFailed
{
    public string Message { get; set; }

    public StageProductionExportFailed(string message)
    {
        Message = message;
    }

}
