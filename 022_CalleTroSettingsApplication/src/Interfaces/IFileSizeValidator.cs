/*
 * Reports whether a file size, in a long count, is acceptable.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface IFileSizeValidator
{
    bool IsValid(long fileSize);
}
