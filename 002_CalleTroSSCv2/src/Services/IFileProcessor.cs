using System.IO;

namespace CalleTro.SSCv2.Services
{
    /// <summary>
    /// Fetches the files from a file system or a file system replacement like a database for example.
    /// With this you can create different Update Processors or you just want the files in memory too.
    /// </summary>
    public interface IFileProcessor
    {
        Stream GetStream();
    }
}
