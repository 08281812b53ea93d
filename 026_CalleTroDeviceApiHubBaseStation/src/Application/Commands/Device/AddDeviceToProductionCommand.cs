/*
 * Adds a base station, found by IP address, to a production and returns an int from the service.
 * The handler maps the boolean flag to a ConfigurationStrategy. It passes the service's task
 * straight back without awaiting it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.Device;

public class AddDeviceToProductionCommand : IRequestWrapper<int>
{
    public int ProductionId { get; }
    public string IpAddress { get; }
    /// <summary>
    /// Unlike the other properties this one has a setter, so it can be changed after construction.
    /// Its default is false, which maps to Push.
    /// </summary>
    public bool EnablePullStrategy { get; set; }

    public AddDeviceToProductionCommand(int productionId, string ipAddress, bool enablePullStrategy = false)
    {
        ProductionId = productionId;
        IpAddress = ipAddress;
        EnablePullStrategy = enablePullStrategy;
    }
}

public class AddDeviceToProductionCommandHandler : IHandlerWrapper<AddDeviceToProductionCommand, int>
{
    private readonly IAddBaseStationToProductionService _addBaseStationToProductionService;

    public AddDeviceToProductionCommandHandler(IAddBaseStationToProductionService addBaseStationToProductionService)
    {
        _addBaseStationToProductionService = addBaseStationToProductionService;
    }

    public Task<ResponseResult<int>> Handle(AddDeviceToProductionCommand request, CancellationToken cancellationToken)
    {
        // true selects ConfigurationStrategy.Pull and false selects ConfigurationStrategy.Push.
        return _addBaseStationToProductionService.AddToProduction(request.ProductionId, request.IpAddress, request.EnablePullStrategy ? ConfigurationStrategy.Pull : ConfigurationStrategy.Push);
    }
}
