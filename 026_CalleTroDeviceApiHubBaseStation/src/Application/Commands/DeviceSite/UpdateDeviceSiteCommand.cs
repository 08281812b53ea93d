/*
 * Renames a base station's device site. The command holds the id and the incoming
 * DeviceSiteUpdateRequest. The handler copies only DeviceName into a new DeviceSiteUpdate and
 * returns the service's bool task.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.DeviceSite
{
    public class UpdateDeviceSiteCommand : IRequestWrapper<bool>
    {
        /// <summary>
        /// These are public readonly fields rather than properties, and they are set once in the
        /// constructor.
        /// </summary>
        public readonly int BaseStationId;
        public readonly DeviceSiteUpdateRequest Request;

        public UpdateDeviceSiteCommand(int baseStationId, DeviceSiteUpdateRequest request)
        {
            BaseStationId = baseStationId;
            Request = request;
        }
    }

    public class UpdateDeviceSiteCommandHandler : IHandlerWrapper<UpdateDeviceSiteCommand, bool>
    {
        private readonly IDeviceSiteService _deviceSiteService;

        public UpdateDeviceSiteCommandHandler(IDeviceSiteService deviceSiteService)
        {
            _deviceSiteService = deviceSiteService;
        }

        public Task<ResponseResult<bool>> Handle(UpdateDeviceSiteCommand request, CancellationToken cancellationToken)
        {
            // A null Request throws NullReferenceException here before the service is called. No
            // member of the request other than DeviceName is carried over.
            return _deviceSiteService.UpdateDeviceSite(request.BaseStationId, new DeviceSiteUpdate(request.Request.DeviceName));
        }
    }
}
