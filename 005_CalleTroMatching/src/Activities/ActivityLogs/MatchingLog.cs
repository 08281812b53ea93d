/*
 * Empty log type: matching activities record no compensation data.
 */
namespace CalleTro.Matching.Activities.ActivityLogs;

public class MatchingLog
{
}
