/*
 * Locates the sequencer configuration file in the Config folder beside the entry assembly and
 * opens it for reading through the file wrapper.
 */
using System.Reflection;
using CalleTro.SSCv2.Wrappers;

namespace CalleTro.SSCv2.Services;

public class FileProcessor : IFileProcessor
{
  private readonly IPathWrapper _pathWrapper;
  private readonly IFileWrapper _fileWrapper;
  private const string SequencerFileName = "sequencer.json";
  private const string ConfigFolderName = "Config";

  public FileProcessor(IPathWrapper pathWrapper, IFileWrapper fileWrapper)
  {
    _pathWrapper = pathWrapper;
    _fileWrapper = fileWrapper;
  }

  public Stream GetStream()
  {
    // GetEntryAssembly can return null, and the null-conditional then passes null to the path
    // wrapper.
    string appDir = _pathWrapper.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);

    if (appDir == null)
    {
      // Callers get null rather than an exception when no application directory can be resolved.
      return null;
    }

    string path = System.IO.Path.Combine(appDir, ConfigFolderName, SequencerFileName);
    return _fileWrapper.OpenRead(path);
  }
}
