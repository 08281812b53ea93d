/*
 * File name extensions, including the leading dot, for JSON and ZIP.
 */
namespace CalleTro.Production.Application.FileExtensions;
public static class FileExtension
{
    public const string Json = ".json";
    public const string Zip = ".zip";
}
