/*
 * Unpairs a mobile terminal, identified by uid, from a base station and returns the service's bool
 * result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal
{
    public class UnPairCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
    {
        public int Uid { get; }

        /// <summary>
        /// id is handed to the base request, and the handler reads it back as BaseStationId.
        /// </summary>
        public UnPairCommand(int id, int uid) : base(id)
        {
            Uid = uid;
        }
    }

    public class UnPairCommandHandler : IHandlerWrapper<UnPairCommand, bool>
    {
        private readonly IMobileTerminalService _mobileTerminalService;

        public UnPairCommandHandler(IMobileTerminalService mobileTerminalService)
        {
            _mobileTerminalService = mobileTerminalService;
        }

        public Task<ResponseResult<bool>> Handle(UnPairCommand request, CancellationToken cancellationToken)
        {
            // The task from UnPairMobileTerminal is returned unawaited, so the handler does no
            // work after the call.
            return _mobileTerminalService.UnPairMobileTerminal(request.BaseStationId, request.Uid);
        }
    }
}
