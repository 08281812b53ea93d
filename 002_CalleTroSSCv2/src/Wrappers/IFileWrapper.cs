/*
 * Wraps opening a file at a given path for reading as a stream.
 */
using System.IO;

namespace CalleTro.SSCv2.Wrappers
{
    public interface IFileWrapper
    {
        Stream OpenRead(string filePath);
    }
}
