/*
 * Fetches the RF restrictions for a base station by id from the license service and returns them
 * as an RfRestrictionsDto.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.Licensing
{
    public class GetRfRestrictionsCommand : IRequestWrapper<RfRestrictionsDto>
    {
        public GetRfRestrictionsCommand(int baseStationId)
        {
            BaseStationId = baseStationId;
        }

        public int BaseStationId { get;}
    }

    public class GetRfRestrictionsCommandHandler : IHandlerWrapper<GetRfRestrictionsCommand, RfRestrictionsDto>
    {
        /// <summary>
        /// Assigned once in the constructor and only read afterwards.
        /// </summary>
        private ILicenseService _licenseService;
        public GetRfRestrictionsCommandHandler(ILicenseService _licenseService)
        {
            this._licenseService = _licenseService;
        }
        /// <summary>
        /// Unlike the IP-based license commands, this handler uses no validator. The id is passed
        /// through unchecked, and the service's result is returned unchanged.
        /// </summary>
        public async Task<ResponseResult<RfRestrictionsDto>> Handle(GetRfRestrictionsCommand request, CancellationToken cancellationToken)
        {
            return await _licenseService.GetRfRestrictions(request.BaseStationId);
        }
    }
}
