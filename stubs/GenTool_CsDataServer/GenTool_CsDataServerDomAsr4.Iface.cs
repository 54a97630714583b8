// Stand-in for Vector's model data server, which can't be had here: the AUTOSAR 4 domain and model interfaces.
using System.Collections.Generic;
using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr.Iface;

namespace GenTool_CsDataServerDomAsr4.Iface
{
  /// <summary>
  /// A domain of AUTOSAR 4 files.
  /// </summary>
  public interface IDomain
  {
    /// <summary>
    /// The loaded files.
    /// </summary>
    IEnumerable<IAsrFileReference> Files { get; }

    /// <summary>
    /// The model over all loaded files.
    /// </summary>
    IAUTOSAR Model { get; }

    /// <summary>
    /// Loads an AUTOSAR file into the domain.
    /// </summary>
    void Load(string filePath, bool merge);

    /// <summary>
    /// Writes the changed files.
    /// </summary>
    void Save();
  }

  /// <summary>
  /// The AUTOSAR model.
  /// </summary>
  public interface IAUTOSAR
  {
    /// <summary>
    /// The references whose target no element defines.
    /// </summary>
    IARRefList UnresolvedReferences { get; }
  }
}
