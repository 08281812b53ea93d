/*
 * An empty extension of IDatabaseOptions that gives the hub's database options their own type.
 */
using CalleTro.BuildingBlocks.Application.DataProviders;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public interface IDeviceApiHubOptions : IDatabaseOptions
{
}
