/*
 * Resolves the app data directory as a fixed subfolder of the current user's ApplicationData
 * special folder.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.FilesManagement.Interfaces;

namespace CalleTro.DeviceApiHub.DataAccess.Helpers;
public class AppDataPathConfiguration : IAppDataPathConfiguration, IPathConfiguration
{
    public string GetPath() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fenlanix CalleTro");
}
