using CalleTro.BuildingBlocks.Application.DataProviders;

namespace CalleTro.Production.Application.Repositories;

/// <summary>
/// The production module's database options, adding nothing to IDatabaseOptions.
/// </summary>
public interface IProductionOption : IDatabaseOptions
{
}
