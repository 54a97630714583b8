using System.Collections.Generic;
using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr4.Iface;

namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// Loads, queries and saves one AUTOSAR model; AutosarModelControl is the implementation shown.
  /// </summary>
  public interface IAutosarModelControl
  {
    /// <summary>
    /// The model that LoadFiles fills and Save writes.
    /// </summary>
    IAUTOSAR Model { get; }

    /// <summary>
    /// Loads the AUTOSAR file(s) specified in the input tuple.
    /// </summary>
    /// <param name="fileName">File names to load.</param>
    void LoadFiles(IEnumerable<string> fileName);

    /// <summary>
    /// Saves the AUTOSAR file(s).
    /// </summary>
    void Save();

    /// <summary>
    /// List all unresolved references.
    /// </summary>
    IARRefList UnresolvedReferences { get; }
  }
}
