/*
 * Pairs a mobile terminal, identified by uid, with a base station and returns the int the service
 * yields. The handler adds no logic and returns the service's task without awaiting it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal
{
    public class PairMobileTerminalCommand : IRequestWrapper<int>
    {
        public int Uid { get; }

        public int BaseStationId { get; }

        /// <summary>
        /// The base station id comes before the uid. Both are ints, so callers must keep this order
        /// themselves.
        /// </summary>
        public PairMobileTerminalCommand(int baseStationId, int uid)
        {
            BaseStationId = baseStationId;
            Uid = uid;
        }
    }

    public class PairMobileTerminalCommandHandler : IHandlerWrapper<PairMobileTerminalCommand, int>
    {
        private readonly IMobileTerminalService _mobileTerminalService;

        public PairMobileTerminalCommandHandler(IMobileTerminalService mobileTerminalService)
        {
            _mobileTerminalService = mobileTerminalService;
        }

        public Task<ResponseResult<int>> Handle(PairMobileTerminalCommand request, CancellationToken cancellationToken)
        {
            return _mobileTerminalService.PairMobileTerminal(request.BaseStationId, request.Uid);
        }
    }
}
