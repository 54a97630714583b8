using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr4.Iface;

namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// Provides utility functions for the domain object class <see cref="IAUTOSAR"/>.
  /// </summary>
  public class AutosarModelUtilities : IAutosarModelUtilities
  {
    /// <summary>
    /// Set once by the internal constructor; every query reads this instance.
    /// </summary>
    private IAUTOSAR Model { get; set; }

    /// <summary>
    /// Creates a new instance using the given model.
    /// </summary>
    /// <param name="model">The model to work with</param>
    internal AutosarModelUtilities(IAUTOSAR model)
    {
      this.Model = model;
    }

    public IARRefList UnresolvedReferences
    {
      // Asks the model on each access; nothing is cached here.
      get { return Model.UnresolvedReferences; }
    }

  }
}
