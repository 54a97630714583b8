// Stand-in for Vector's model data server, which can't be had here: the interfaces of a loaded AUTOSAR file.
namespace GenTool_CsDataServerDomAsr.Iface
{
  /// <summary>
  /// A file loaded into a domain.
  /// </summary>
  public interface IAsrFileReference
  {
    /// <summary>
    /// The file's full path.
    /// </summary>
    string FilePath { get; }
  }

  /// <summary>
  /// Something that knows whether it was changed since it was loaded or saved.
  /// </summary>
  public interface IDirty
  {
    /// <summary>
    /// True when changed.
    /// </summary>
    bool Dirty { get; }
  }
}
