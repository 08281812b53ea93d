/*
 * Reports a failed matching process with its ids, an error code and MassTransit exception details.
 */
using MassTransit;

namespace CalleTro.Matching.Core.Events;

public record MatchingFailedReceived(
    Guid ProcessId,
    int ProductionId,
    int DeviceId,
    string ErrorCode,
    List<ExceptionInfo> ExceptionsInfo);
