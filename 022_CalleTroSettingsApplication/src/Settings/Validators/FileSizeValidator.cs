/*
 * Accepts any file size at or below the ten-megabyte limit, including zero; a size one byte over
 * is rejected.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Validators;

public class FileSizeValidator : IFileSizeValidator
{
    // 10 Megabytes
    private const int TenMegaBytes = 10485760;

    public bool IsValid(long fileSize)
    {
        return fileSize <= TenMegaBytes;
    }
}
