/*
 * Handles the SMO update progress query by awaiting the SMO build service's GetUpdateProgress for
 * the given IP. The nullable int result is returned unchanged, so what a null means is set by the
 * service.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.SmoBuild;

public class SmoBuildUpdateProgressCommandHanlder : IHandlerWrapper<SmoBuildUpdateProgressCommand, int?>
{
    private ISmoBuildService _smoBuildService;

    public SmoBuildUpdateProgressCommandHanlder(ISmoBuildService smoBuildService)
    {
        _smoBuildService = smoBuildService;
    }

    public async Task<ResponseResult<int?>> Handle(SmoBuildUpdateProgressCommand request,
        CancellationToken cancellationToken)
    {
        return await _smoBuildService.GetUpdateProgress(request.Ip);
    }
}
