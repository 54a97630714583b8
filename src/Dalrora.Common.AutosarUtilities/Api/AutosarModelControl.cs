using System.Collections.Generic;
using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr4.Iface;

namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// Provides access to functionality concerning the <see cref="IAUTOSAR"/> model.
  /// Needs to have an own implementation for each AUTOSAR model.
  /// </summary>
  public sealed class AutosarModelControl : IAutosarModelControl
  {
    private ModelAbstraction ModelAbstraction { get; set; }

    private AutosarModelUtilities ModelUtil { get; set; }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public AutosarModelControl()
    {
      // ModelAbstraction must exist before ModelUtil is built, because the Model getter passed to
      // it reads ModelAbstraction.Model.
      ModelAbstraction = new ModelAbstraction();
      ModelUtil = new AutosarModelUtilities(this.Model);
    }

    /// <summary>
    /// The model provided by this instance
    /// </summary>
    public IAUTOSAR Model
    {
      // Read anew on each access, so it reflects whatever ModelAbstraction currently holds.
      get { return ModelAbstraction.Model; }
    }

    /// <summary>
    /// Loads the given file
    /// </summary>
    /// <param name="files">The files to load</param>
    public void LoadFiles(IEnumerable<string> files)
    {
      ModelAbstraction.Load(files);
    }

    /// <summary>
    /// Saves the model.
    /// </summary>
    public void Save()
    {
      ModelAbstraction.Save();
    }

    public IARRefList UnresolvedReferences
    {
      // Delegates to ModelUtil, which queries the model it was given at construction.
      get { return ModelUtil.UnresolvedReferences; }
    }
  }
}
