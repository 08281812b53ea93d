/*
 * Holds saga state for one matching process, keyed by correlation id: device, production, latest
 * status and message, and any detected audio interruptions.
 */
using CalleTro.Matching.Contracts.Responses;
using MassTransit;

namespace CalleTro.Matching;

public class MatchingState : SagaStateMachineInstance
{
    public Guid CorrelationId { get; set; }
    public int ProductionId { get; set; }
    public int DeviceId { get; set; }
    public string Status { get; set; }
    public string Message { get; set; }
    public List<AudioInterruptionResult>? DetectedAudioInterruptions { get; set; }
}
