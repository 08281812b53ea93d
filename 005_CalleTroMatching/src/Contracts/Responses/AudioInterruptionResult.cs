/*
 * Describes one audio interruption: its type and action, optional base station and object ids, and
 * an error key.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CalleTro.Matching.Contracts.Responses;

public record AudioInterruptionResult(AudioInterruptionResultType Type, AudioInterruptionActionType Action, int? BaseStationId, int? ObjectId, string ErrorKey)
{
    internal AudioInterruptionResult(AudioInterruptionResultType type, AudioInterruptionActionType actionType, int targetBaseStationId, int? targetId, string messageKey)
        : this(type, actionType, (int?)targetBaseStationId, targetId, messageKey)
    {
    }
}
