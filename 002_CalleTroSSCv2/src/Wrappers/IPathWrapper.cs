/*
 * Wraps taking the directory part of a path string.
 */
namespace CalleTro.SSCv2.Wrappers
{
    public interface IPathWrapper
    {
        string GetDirectoryName(string path);
    }
}
