/*
 * Starts an over-the-air firmware update for the mobile terminals of one base station. The command
 * carries only the base station id. The handler hands the id to StartFirmwareUpdate and returns
 * that task directly, so the bool result is whatever the service reports.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal
{
    /// <summary>
    /// Command to update the firmware of mobile terminals paired with a base station (Over The Air).
    /// </summary>
    public class UpdateMobileTerminalFirmwareCommand : IRequestWrapper<bool>
    {
        /// <summary>
        /// Only the base station id is needed, and no list of terminals is passed.
        /// </summary>
        public UpdateMobileTerminalFirmwareCommand(int baseStationId)
        {
            BaseStationId = baseStationId;
        }
        
        public int BaseStationId { get; }
    }

    /// <summary>
    /// Handler for the UpdateMobileTerminalFirmwareCommand.
    /// </summary>
    public class UpdateMobileTerminalFirmwareCommandHandler : IHandlerWrapper<UpdateMobileTerminalFirmwareCommand, bool>
    {
        private readonly IMobileTerminalService _mobileTerminalService;

        public UpdateMobileTerminalFirmwareCommandHandler(IMobileTerminalService mobileTerminalService)
        {
            _mobileTerminalService = mobileTerminalService;
        }

        public Task<ResponseResult<bool>> Handle(UpdateMobileTerminalFirmwareCommand request, CancellationToken cancellationToken)
        {
            // The handler neither awaits nor polls, so any tracking of the update's progress
            // happens outside this call.
            return _mobileTerminalService.StartFirmwareUpdate(request.BaseStationId);
        }
    }
}
