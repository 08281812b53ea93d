/*
 * A value of an audio link mode that depends on the bandwidth mode.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public record ValueForBandwidthMode(BandwidthMode BandwidthMode, int Value);
