using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr4.Iface;

namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// Provides access to utility methods for the <see cref="IAUTOSAR"/> model.
  /// </summary>
  public interface IAutosarModelUtilities
  {
    /// <summary>
    /// Unresolved references of the model the implementation was created with.
    /// </summary>
    IARRefList UnresolvedReferences { get; }
  }
}
