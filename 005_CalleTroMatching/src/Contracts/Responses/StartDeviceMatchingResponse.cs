/*
 * Pairs a device id and production id with the id of a process.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CalleTro.Matching.Contracts.Responses;

public record StartDeviceMatchingResponse(int DeviceId, Guid ProcessId, int ProductionId)
{
}
