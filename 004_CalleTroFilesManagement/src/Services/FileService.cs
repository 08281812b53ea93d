/*
 * Stores uploaded files in folders under the root that the path configuration T returns, finds and
 * deletes them, and checks whether folders exist. Every method rebuilds the folder path by
 * combining GetPath() with the caller's folder name, and GetPath also creates the root. Saving and
 * lookups return paths of the form folder/file, always joined with a forward slash. Lookups match
 * a stored file by its name with any extension.
 */
using CalleTro.FilesManagement.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace CalleTro.FilesManagement.Services;

/// <inheritdoc />
public class FileService<T>(
    IDirectoryWrapper directoryWrapper,
    IFileStreamWrapper fileStreamWrapper,
    T pathConfiguration,
    IFileWrapper fileWrapper,
    IPathWrapper pathWrapper,
    ILoggerFactory loggerFactory) : IFileService
    where T : IPathConfiguration
{
    private const string FileNotFound = "folder name or file name is not correct";
    private readonly ILogger<FileService<T>> _logger = loggerFactory.CreateLogger<FileService<T>>();

    /// <inheritdoc />
    public async Task<string> SaveFileAsync(IFormFile file, string folderName, string fileName,
        string fileExtension = "")
    {
        // Null or empty names are rejected with FileNotFoundException, not an argument exception.
        if (string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(fileName))
        {
            throw new FileNotFoundException(FileNotFound);
        }

        // An explicit extension wins. Otherwise it is taken from fileName, so "abc.png" gives
        // ".png", while "abc" gives an empty extension, which is rejected below.
        var fileExtensionFromFile = !string.IsNullOrWhiteSpace(fileExtension)
            ? fileExtension
            : pathWrapper.GetExtension(fileName);
        if (string.IsNullOrEmpty(fileExtensionFromFile))
        {
            throw new FileNotFoundException(FileNotFound);
        }

        var combinedPath = pathWrapper.Combine(pathConfiguration.GetPath(), folderName);
        directoryWrapper.CreateDirectoryIfNotExists(combinedPath);
        
        // The extension is appended only when given explicitly, because otherwise fileName already
        // carries it. For example, folder "img", name "abc" and extension ".png" save to
        // root/img/abc.png and return "img/abc.png".
        var saveFileToPath = !string.IsNullOrWhiteSpace(fileExtension)
            ? pathWrapper.Combine(combinedPath, fileName + fileExtensionFromFile)
            : pathWrapper.Combine(combinedPath, fileName);

        await fileStreamWrapper.CopyToAsync(file, saveFileToPath);

        return !string.IsNullOrWhiteSpace(fileExtension)
            ? folderName + "/" + fileName + fileExtensionFromFile
            : folderName + "/" + fileName;
    }

    /// <inheritdoc />
    public async Task<bool> DeleteFileAsync(string path)
    {
        // Any exception is logged and turned into false. The path is used as given and is not
        // combined with the root.
        try
        {
            fileWrapper.DeleteFile(path);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Couldn't delete file with following path {path}", path);
            return await Task.FromResult(false);
        }

        return await Task.FromResult(true);
    }

    /// <inheritdoc />
    public Task<string> GetAbsoluteFilePathAsync(string folder, string fileName)
    {
        var combinedPath = pathWrapper.Combine(pathConfiguration.GetPath(), folder);
        // The pattern name + ".*" matches the name with any extension, and only the first match is
        // used.
        var file = directoryWrapper.GetFileNameOrEmpty(combinedPath, fileName + ".*");
        // An empty fileName yields an empty result even when ".*" matched a file.
        return string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(file)
            ? Task.FromResult(string.Empty)
            : Task.FromResult(combinedPath + "/" + file);
    }
    
    /// <inheritdoc />
    public Task<string> GetRelativeFilePathAsync(string folderName, string fileName)
    {
        var combinedPath = pathWrapper.Combine(pathConfiguration.GetPath(), folderName);
        var file = directoryWrapper.GetFileNameOrEmpty(combinedPath, fileName + ".*");
        // Unlike the absolute variant, an empty fileName is not checked, so a file matched by ".*"
        // is still returned.
        return string.IsNullOrWhiteSpace(file) ? Task.FromResult(string.Empty) : Task.FromResult(folderName + "/" + file);
    }

    /// <inheritdoc />
    public Task<bool> IsDirectoryExists(string folderName)
    {
        // The folder is only checked, not created, although GetPath still creates the root.
        var combinedPath = pathWrapper.Combine(pathConfiguration.GetPath(), folderName);
        return Task.FromResult(directoryWrapper.IsDirectoryExists(combinedPath));
    }
}
