/*
 * Handles the SMO build check by awaiting the SMO build service for the command's IP and returning
 * its nullable result as it is. No IP format check runs here, so the service receives the string
 * as given.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.SmoBuild;

public class CheckSmoBuildActiveCommandHandler : IHandlerWrapper<CheckSmoBuildActiveCommand, bool?>
{
    private ISmoBuildService _smoBuildService;

    public CheckSmoBuildActiveCommandHandler(ISmoBuildService smoBuildService)
    {
        _smoBuildService = smoBuildService;
    }

    public async Task<ResponseResult<bool?>> Handle(CheckSmoBuildActiveCommand request,
        CancellationToken cancellationToken)
    {
        return await _smoBuildService.IsSmoBuildActive(request.Ip);
    }
}
