using System.Runtime.InteropServices;
using CalleTro.FilesManagement.Interfaces;

namespace CalleTro.FilesManagement.Helpers;

/// <inheritdoc />
public class SystemPathConfiguration(IDirectoryWrapper directoryWrapper, IPathWrapper pathWrapper) : ISystemPathConfiguration
{
    private const string FolderName = "Fenlanix CalleTro";

    /// <inheritdoc />
    public string GetPath()
    {
        var sysDrive = pathWrapper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            sysDrive = pathWrapper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), FolderName);
        }

        directoryWrapper.CreateDirectoryIfNotExists(sysDrive);
        return sysDrive;
    }
}
