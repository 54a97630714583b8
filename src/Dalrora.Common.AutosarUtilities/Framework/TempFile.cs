using System;
using System.IO;

namespace Vector.DaVinci.Framework.Common
{
  /// <summary>
  /// A fresh path in the temporary folder; the file written there is deleted on dispose.
  /// </summary>
  public sealed class TempFile : IDisposable
  {
    /// <summary>
    /// Chooses the path; no file is created.
    /// </summary>
    public TempFile()
    {
      // The random name is unused only by chance, and nothing reserves the path until the file is
      // written.
      TempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    /// <summary>
    /// The temporary file's path.
    /// </summary>
    public string TempFilePath { get; private set; }

    /// <summary>
    /// Deletes the file if it is there.
    /// </summary>
    public void Dispose()
    {
      // File.Delete does nothing when the file is missing, so disposing twice or before writing
      // does not throw.
      File.Delete(TempFilePath);
    }
  }
}
