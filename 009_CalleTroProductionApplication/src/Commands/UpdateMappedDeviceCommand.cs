/*
 * Request that carries a production id and the device mappings to store for it. Its handler
 * returns a bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Commands;

public class UpdateMappedDeviceCommand : IRequestWrapper<bool>
{
    public List<MappedDevice> MappedDevices { get; set; }
    public int ProductionId { get; set; }

    public UpdateMappedDeviceCommand(int productionId, List<MappedDevice> mappedDevices)
    {
        ProductionId = productionId;
        MappedDevices = mappedDevices;
    }
}
