/*
 * Power limit that comes with an allowed frequency range.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class PowerLimit;
