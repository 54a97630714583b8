// Stand-in for Vector's model data server, which can't be had here: the AUTOSAR reference list.
using System.Collections.Generic;

namespace GenTool_CsDataServerDomAsr
{
  /// <summary>
  /// A list of AUTOSAR reference paths, such as /Pkg/Element.
  /// </summary>
  public interface IARRefList : IEnumerable<string>
  {
  }
}
