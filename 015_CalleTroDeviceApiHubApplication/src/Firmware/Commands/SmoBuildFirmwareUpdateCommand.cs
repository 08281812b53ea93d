/*
 * Carries the target device's IP address as a request whose handler answers with a bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class SmoBuildFirmwareUpdateCommand : IRequestWrapper<bool>
{
    public SmoBuildFirmwareUpdateCommand(string ip) => Ip = ip;

    public string Ip { get; }
}
