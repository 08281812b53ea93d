/*
 * Resolves the root folder for stored files, a fixed-name folder under the current user's
 * Documents folder or, on Windows, under the shared public Documents folder, and creates that
 * folder if it is missing before returning it.
 */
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
        var folderPath = pathWrapper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);

        // On Windows the per-user path built above is replaced, so all users share one folder.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            folderPath = pathWrapper.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), FolderName);
        }

        directoryWrapper.CreateDirectoryIfNotExists(folderPath);
        return folderPath;
    }
}
