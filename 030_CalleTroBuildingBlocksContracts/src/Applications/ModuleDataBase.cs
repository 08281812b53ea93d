namespace CalleTro.BuildingBlocks.Contracts.Applications;

/// <summary>
/// Keys of the modules' database file handlers in the service container.
/// </summary>
public static class ModuleDataBase
{
    public const string DeviceApiHub = nameof(DeviceApiHub);
    public const string DataAccess = nameof(DataAccess);
    public const string Production = nameof(Production);
}
