// Stand-in for Vector's model data server, which can't be had here: the AUTOSAR 4 domain, one XmlDocument a file.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Impl;
using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr.Iface;
using GenTool_CsDataServerDomAsr4.Iface;

namespace GenTool_CsDataServerDomAsr4.Impl
{
  /// <summary>
  /// The AUTOSAR 4 domain: the loaded files and the model over them.
  /// </summary>
  public sealed class Domain : IDomain
  {
    private readonly Project project;
    private readonly List<AsrFileReference> files = new List<AsrFileReference>();

    internal Domain(Project project)
    {
      this.project = project;
      Model = new AUTOSAR(files.AsReadOnly());
    }

    public IEnumerable<IAsrFileReference> Files
    {
      get { return files; }
    }

    public IAUTOSAR Model { get; private set; }

    /// <summary>
    /// Loads an AUTOSAR file; an element that a loaded file defines already is reported to the project.
    /// </summary>
    /// <param name="filePath">The file's full path.</param>
    /// <param name="merge">Not used by this stand-in.</param>
    public void Load(string filePath, bool merge)
    {
      var document = new XmlDocument { PreserveWhitespace = true };
      try
      {
        document.Load(filePath);
      }
      catch (XmlException e)
      {
        throw new DataServerException(string.Format("{0}: {1}", filePath, e.Message));
      }
      if (document.DocumentElement.LocalName != "AUTOSAR")
      {
        throw new DataServerException(string.Format("{0}: the root element is not AUTOSAR.", filePath));
      }

      var file = new AsrFileReference(filePath, document);
      var defined = new HashSet<string>(files.SelectMany(f => AUTOSAR.Referables(f.Document)).Select(AUTOSAR.PathOf));
      var paths = AUTOSAR.Referables(document).Where(e => e.LocalName != "AR-PACKAGE").Select(AUTOSAR.PathOf);
      foreach (var path in paths.Where(defined.Contains))
      {
        project.Report(file, string.Format("{0} is defined more than once.", path));
      }
      files.Add(file);
    }

    public void Save()
    {
      foreach (var file in files.Where(f => f.Dirty))
      {
        file.Document.Save(file.FilePath);
        file.Dirty = false;
      }
    }
  }

  /// <summary>
  /// The model over all loaded files, as they are when asked.
  /// </summary>
  public sealed class AUTOSAR : IAUTOSAR
  {
    internal AUTOSAR(ReadOnlyCollection<AsrFileReference> files)
    {
      Files = files;
    }

    /// <summary>
    /// The loaded files, for scripts to read and change.
    /// </summary>
    public ReadOnlyCollection<AsrFileReference> Files { get; private set; }

    public IARRefList UnresolvedReferences
    {
      get
      {
        var defined = new HashSet<string>(Files.SelectMany(f => Referables(f.Document)).Select(PathOf));
        var references = Files.SelectMany(f => f.Document.GetElementsByTagName("*").Cast<XmlElement>())
          .Where(e => e.LocalName.EndsWith("-REF"))
          .Select(e => e.InnerText.Trim());
        return new ARRefList(references.Where(r => !defined.Contains(r)));
      }
    }

    internal static IEnumerable<XmlElement> Referables(XmlDocument document)
    {
      return document.GetElementsByTagName("*").Cast<XmlElement>().Where(e => ShortName(e) != null);
    }

    /// <summary>
    /// The short-name path of an element, such as /Pkg/Sub/Element.
    /// </summary>
    internal static string PathOf(XmlElement element)
    {
      string path = "";
      for (var node = element; node != null; node = node.ParentNode as XmlElement)
      {
        var shortName = ShortName(node);
        if (shortName != null)
        {
          path = "/" + shortName + path;
        }
      }
      return path;
    }

    private static string ShortName(XmlElement element)
    {
      var shortName = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "SHORT-NAME");
      return shortName == null ? null : shortName.InnerText.Trim();
    }
  }

  /// <summary>
  /// A loaded file with its document; a change to the document makes it dirty.
  /// </summary>
  public sealed class AsrFileReference : IAsrFileReference, IDirty
  {
    internal AsrFileReference(string filePath, XmlDocument document)
    {
      FilePath = filePath;
      Document = document;
      XmlNodeChangedEventHandler markDirty = (sender, e) => Dirty = true;
      document.NodeInserted += markDirty;
      document.NodeRemoved += markDirty;
      document.NodeChanged += markDirty;
    }

    public string FilePath { get; private set; }

    public bool Dirty { get; internal set; }

    /// <summary>
    /// The file's content.
    /// </summary>
    public XmlDocument Document { get; private set; }

    public override string ToString()
    {
      return FilePath;
    }
  }

  /// <summary>
  /// A list of reference paths.
  /// </summary>
  public sealed class ARRefList : List<string>, IARRefList
  {
    internal ARRefList(IEnumerable<string> references) : base(references)
    {
    }
  }
}
