/*
 * Request to switch identification mode on for the device with the given id; its handler answers
 * with a bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Application.Devices.Commands;

public class IdentifyCommand : IRequestWrapper<bool>
{
    public int DeviceId { get; }
    
    public IdentifyCommand(int deviceId)
    {
        DeviceId = deviceId;
    }
}
