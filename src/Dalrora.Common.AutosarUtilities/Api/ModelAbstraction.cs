/*
 * Wraps one data-server domain that holds an AUTOSAR model. The constructor builds a project with
 * a temporary file path and creates a child AUTOSAR 4 domain under it. Loading adds files to that
 * domain, and saving writes the domain back and then post-processes each file. Files that were
 * modified are rewritten through an XSLT stylesheet and schema-validated against schemas in a
 * Schema folder next to the executing assembly; files that were not modified are deleted. Most
 * failures are added to the shared ErrorRecordStore instead of being thrown, and messages raised
 * by the project are recorded there as warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Events;
using GenTool_CsDataServerBase.Impl;
using GenTool_CsDataServerDomAsr;
using GenTool_CsDataServerDomAsr4.Iface;
using Vector.DaVinci.Framework.Common;
using Vector.DaVinci.Workflow.ErrorHandling;
using IDomain = GenTool_CsDataServerDomAsr4.Iface.IDomain;

namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// Holds the namespace URIs and schema file names used for validation; each schema path is built
  /// as assembly directory, SchemaDir, then file name.
  /// </summary>
  public static class LoaderSymbols
  {
    internal static string AutosarXmlNamespace { get { return "http://autosar.org/schema/r4.0"; } }
    internal static string XmlNamespace { get { return "http://www.w3.org/XML/1998/namespace"; } }
    internal static string AutosarSchema { get { return "AUTOSAR_4-2-2.xsd"; } }
    internal static string XmlSchema { get { return "xml.xsd"; } }
    internal static string SchemaDir { get { return "Schema"; } }
  }

  /// <summary>
  /// A facade for the domain object.
  /// </summary>
  public sealed class ModelAbstraction
  {
    private IDomain Domain { get; set; }

    /// <summary>
    /// Initializes a new domain and model.
    /// </summary>
    public ModelAbstraction()
    {
      Domain = CreateDomain();
    }

    /// <summary>
    /// Creates the project first, because the AUTOSAR domain creator comes from the project's
    /// manager list and needs the project set as its Parent before Create is called.
    /// </summary>
    private static IDomain CreateDomain()
    {
      IDomainManager domainManager = new DataServerManager().DataServer;
      IDomainCreator projectCreator = domainManager.CreateDomainCreator();

      // Create an anonymous name for the project, as the name is irrelevant
      ((IProjectData)projectCreator).FilePath = new TempFile().TempFilePath;
      IProject project = (IProject)projectCreator.Create();

      IDomainCreator domainCreator = project.Manager.Managers.FindByManagerType("GenTool_CsDataServerDomAsr4").CreateDomainCreator();
      domainCreator.Parent = project;
      IDomain domain = (IDomain)domainCreator.Create();

      // The handler is attached to the project, so messages it raises during later loads and saves
      // are recorded.
      project.MessageEvent += new MessageReceiver(MessageHandler);

      return domain;
    }

    private static void MessageHandler(object sender, IMessage msg)
    {
      // Each message becomes a COMPONENT_WARNING entry, with the sender's text as its source.
      ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Warning(ErrorId.COMPONENT_WARNING, null, sender.ToString(), msg.Message));
    }

    /// <summary>
    /// Saves the model
    /// </summary>
    public void Save()
    {
      // Files are split by their Dirty flag before Domain.Save runs, so the split reflects the
      // state at the moment Save is called.
      IList<string> cleanFiles = new List<string>();
      IList<string> dirtyFiles = new List<string>();

      foreach (GenTool_CsDataServerDomAsr.Iface.IAsrFileReference fileRef in Domain.Files)
      {
        if (((GenTool_CsDataServerDomAsr.Iface.IDirty)fileRef).Dirty)
          dirtyFiles.Add(fileRef.FilePath);
        else
          cleanFiles.Add(fileRef.FilePath);
      }

      Domain.Save();

      // Patching runs before validation, so the schema check sees the rewritten content rather
      // than what the domain wrote.
      foreach (string dirtyFile in dirtyFiles)
      {
        PatchSavedFile(dirtyFile);
        ValidateSavedFile(dirtyFile);
      }

      foreach (string cleanFile in cleanFiles)
      {
        // Entries with a null or empty path are skipped. A failed delete is recorded and the loop
        // moves on to the remaining files.
        if (!string.IsNullOrEmpty(cleanFile))
        {
          try
          {
            // delete unused files
            File.Delete(cleanFile);
          }
          catch (Exception e)
          {
            ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.MODEL_FILE_CANNOT_BE_DELETED,
              null, e.Message));
          }
        }
      }
    }

    /// <summary>
    /// Loads a single file.
    /// </summary>
    /// <param name="filename">Full path to file to be loaded.</param>
    private void Load(string filename)
    {
      // A relative path is resolved against the current directory before it is handed to the
      // domain.
      string fullFilename = Path.GetFullPath(filename);
      try
      {
        Domain.Load(fullFilename, false);
      }
      catch (DataServerException e)
      {
        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.MODEL_FILE_CANNOT_BE_OPENED,
            null, e.Message));
      }
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <value>
    /// The Autosar document described by this instance.
    /// </value>
    public IAUTOSAR Model
    {
      get { return Domain.Model; }
    }

    /// <summary>
    /// Loads a collection of AUTOSAR xml files into the model. The first file is the base file.
    /// </summary>
    /// <param name="filenames">An enumerable container for file names.</param>
    public void Load(IEnumerable<string> filenames)
    {
      // Stops at the first missing file, and files before it stay loaded. For example, [a,
      // missing, c] loads only a and records one INPUT_FILE_DOES_NOT_EXIST entry.
      foreach (var file in filenames)
      {
        if (!File.Exists(file))
        {
          ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.INPUT_FILE_DOES_NOT_EXIST, null, file));
          return;
        }
        Load(file);
      }
    }

    /// <summary>
    /// Transforms the file into a temporary file and then replaces the original with it. If the
    /// transform throws, the original is left untouched.
    /// </summary>
    private static void PatchSavedFile(string fileName)
    {
      XslCompiledTransform transformer = new XslCompiledTransform(true);
      transformer.Load(XmlReader.Create(new StringReader(StripEmptyElements.Stylesheet)));
      using (TempFile output = new TempFile())
      {
        transformer.Transform(fileName, output.TempFilePath);
        File.Delete(fileName);
        File.Move(output.TempFilePath, fileName);
      }
    }

    /// <summary>
    /// If adding a schema fails, the error is recorded and the reader is still created, possibly
    /// with an incomplete schema set.
    /// </summary>
    private static XmlReader CreateXmlReader(string fileName, out XmlReaderSettings settings)
    {
      settings = new XmlReaderSettings();
      try
      {
        var executingAssemblyDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        settings.Schemas.Add(LoaderSymbols.AutosarXmlNamespace, StringUtilities.AppendWithBackslash(executingAssemblyDirectory, LoaderSymbols.SchemaDir, LoaderSymbols.AutosarSchema));
        settings.Schemas.Add(LoaderSymbols.XmlNamespace, StringUtilities.AppendWithBackslash(executingAssemblyDirectory, LoaderSymbols.SchemaDir, LoaderSymbols.XmlSchema));
      }
      catch (XmlSchemaException e)
      {
        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.XML_SCHEMA_ERROR, null, e.Message));
      }
      catch (ArgumentNullException e)
      {
        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.XML_SCHEMA_FILE_NOT_FOUND, null, e.Message));
      }
      XmlReader reader = XmlReader.Create(fileName, settings);
      settings.IgnoreWhitespace = true;
      return reader;
    }

    private static void ValidateSavedFile(string fileName)
    {
      XmlReaderSettings settings;
      using (var reader = CreateXmlReader(fileName, out settings))
      {
        settings.ValidationType = ValidationType.Schema;
        settings.ValidationEventHandler += new ValidationEventHandler(HandleSchemaValidationIssue);

        // Loads the whole document, then CheckValidity checks it against the schema set and
        // reports each issue through HandleSchemaValidationIssue.
        XPathDocument d = new XPathDocument(reader);
        d.CreateNavigator().CheckValidity(settings.Schemas, HandleSchemaValidationIssue);
      }
    }

    /// <summary>
    /// Maps severity to an error ID. Both errors and warnings are stored as error items; any other
    /// severity is ignored.
    /// </summary>
    private static void HandleSchemaValidationIssue(object sender, ValidationEventArgs e)
    {
      switch (e.Severity)
      {
        case XmlSeverityType.Error:
          ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.XML_VALIDATION_ERROR,
            null, e.Message));
          break;
        case XmlSeverityType.Warning:
          ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.XML_VALIDATION_WARNING,
            null, e.Message));
          break;
        default:
          break;
      }
    }
  }
}
