/*
 * Runs a command-line tool that loads AUTOSAR model files and executes IronPython scripts against
 * the loaded model. Main parses the options, reads user variables from an XML file and from
 * name#value defines, checks each input file's schema version, loads the model (optionally from
 * renamed copies) and sets up the Python search path. It then compiles and runs each script with
 * the model, the variables and a logger placed in its scope. Every step reports into the shared
 * ErrorRecordStore singleton, and Main checks its error count between stages to stop early. Copies
 * made for the postfix option are tracked so a failed run can delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Schema;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;

using Vector.DaVinci.Framework.Common;
using Vector.DaVinci.Workflow.ErrorHandling;
using Vector.DaVinci.Workflow.Logging;
using Vector.DaVinci.Workflow.Control.Api;


namespace Vector.DaVinci.Vase
{
    /// <summary>
    /// Static entry class built on MainProgramFramework, whose Start, Tw and exit helpers it uses;
    /// all members are static and share state only through ErrorRecordStore.Instance.
    /// </summary>
    internal class Program : MainProgramFramework
    {
        private static string ProductName
        {
            get
            {
                // Reads the title from the executing assembly's attributes; it is used for
                // MainProgramFramework.Start and for the usage line of the help banner.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // Gives an empty string rather than throwing when the assembly has no title
                // attribute.
                return attributes.Length == 0 ? "" : ((AssemblyTitleAttribute)attributes[0]).Title;
            }
        }

        private static string ProductVersion
        {
            get
            {
                // Reads the file version, not the assembly version, from the executing assembly's
                // attributes.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                // Gives an empty string when the attribute is absent, as ProductName does.
                return attributes.Length == 0 ? "" : ((AssemblyFileVersionAttribute)attributes[0]).Version;
            }
        }


        /// <summary>
        /// Entry point of the main program
        /// </summary>
        private static int Main(string[] args)
        {
            // Must run before anything writes through MainProgramFramework, since it receives the
            // product name and version for the framework.
            MainProgramFramework.Start(ProductName, ProductVersion);
            // Routes the framework's error handling to the ErrorRecordStore singleton, which every
            // later stage reports into and checks by its error count.
            ErrorHandling = ErrorRecordStore.Instance;

            // create command line parser with current arguments 
            var cmdLineParser = new VaseCmdLineParser(args);

            // Main program's objects
            var createdFiles = new HashSet<string>();
            // The reader stays empty unless a user-variable file is given; its dictionary is read
            // again when defines are checked and when script scopes are filled.
            var userVariableXmlReader = new UserVariableXmlReader();
            // One logger instance is shared by every script run, so its verbosity threshold is set
            // once before any script starts.
            var logger = new WorkflowLogging();

            // user-defined variables 
            var commandLineSymbolDefinitions = new Dictionary<string, string>();

            // Parse the command line
            try
            {
                // ReportProblem is passed as the callback through which the parser can record a
                // per-file failure in the error store.
                cmdLineParser.Parse(ReportProblem);
            }
            catch (Exception)
            {
                // On a parse exception the usage text is shown; createdFiles is still empty here,
                // so HandleErrorAndLeave deletes nothing and only exits unsuccessfully.
                ShowHelpBanner();
                return HandleErrorAndLeave(createdFiles, false);
            }

            // A help request ends the run successfully, before any file is read, even if other
            // options were given.
            if (cmdLineParser.HelpDefined)
            {
                ShowHelpBanner();
                return MainProgramFramework.ExitProgram(cmdLineParser.VerboseDefined, false);
            }

            if (cmdLineParser.UserVarFileDefined)
            {
                // Problems in the variable file are recorded as errors rather than thrown, so they
                // are caught by the error count check that follows.
                userVariableXmlReader.Read(cmdLineParser.UserVarFile);
            }

            // Stops before the defines are evaluated, so a bad variable file does not also produce
            // redefinition errors against a partly filled dictionary.
            if (ErrorRecordStore.Instance.NumberOfErrors > 0)
            {
                return MainProgramFramework.ExitProgramWithoutSuccess(cmdLineParser.VerboseDefined, false);
            }

            // Fills commandLineSymbolDefinitions from the define options and records an error for
            // each malformed, empty or repeated definition.
            EvaluateCommandLineSymbolDefinitions(cmdLineParser, userVariableXmlReader, commandLineSymbolDefinitions);

            // Definitions may have been added despite empty-name or empty-value errors; this check
            // makes sure no script runs with them.
            if (ErrorRecordStore.Instance.NumberOfErrors > 0)
            {
                return MainProgramFramework.ExitProgramWithoutSuccess(cmdLineParser.VerboseDefined, false);
            }

            // Determine verbosity level
            if (cmdLineParser.LogVerbosityDefined)
            {
                // For example "-l 3" sets the threshold to 3, while "-l abc" records
                // InvalidSwitchArgument and falls back to Int32.MinValue.
                int verbosity;
                if (int.TryParse(cmdLineParser.LogVerbosity, out verbosity))
                {
                    logger.VerbosityThreshold = verbosity;
                }
                else
                {
                    // The run is not stopped here; the recorded error makes the count check after
                    // loading end the program before any script runs.
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.InvalidSwitchArgument, null, cmdLineParser.LogVerbosity));
                    logger.VerbosityThreshold = Int32.MinValue;
                }
            }
            else
            {
                // Without a verbosity option the threshold is the lowest possible int value, the
                // same as after an unparsable value.
                logger.VerbosityThreshold = Int32.MinValue;
            }

            try
            {
                // Created inside the try so any exception from model loading, saving or script
                // setup ends in the catch below, which deletes copied files.
                IAutosarModelControl autosarModelControl = new AutosarModelControl();
                // The copy step needs the set itself, so if InFile is not a HashSet<string> the
                // run leaves unsuccessfully.
                var arxmlFiles = cmdLineParser.InFile as HashSet<string>;
                if (arxmlFiles == null)
                {
                    return HandleErrorAndLeave(createdFiles, cmdLineParser.VerboseDefined);
                }

                // Validate schema versions
                foreach (var fileName in cmdLineParser.InFile)
                {
                    // Check AUTOSAR schema version
                    var schemaVersion = SchemaVersionFinder.FindSchemaVersion(fileName);
                    // Each listed 4.x version is accepted silently; a file whose root namespace
                    // cannot be read gets only a warning, and any other version is recorded as
                    // fatal while the loop still checks the remaining files.
                    switch (schemaVersion)
                    {
                        case "4-0-1":
                        case "4-0-2":
                        case "4-0-3":
                        case "4-1-1":
                        case "4-1-2":
                        case "4-1-3":
                        case "4-2-1":
                        case "4-2-2":
                            continue;

                        case null:
                            ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Warning(ErrorId.RootNameSpaceNotFound, null, fileName));
                            continue;

                        default:
                            ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Fatal(ErrorId.UnsupportedSchemaVersion, null, schemaVersion, fileName));
                            break;
                    }
                }

                // With a postfix, the copies are loaded instead of the originals, so later saving
                // writes to the copies.
                if (cmdLineParser.PostfixDefined)
                {
                    // Yes: create a copy of each input file and append a postfix
                    if (!CopyToNewName(arxmlFiles, cmdLineParser.Postfix, createdFiles))
                    {
                        // A copy failure deletes the copies made so far for earlier input files,
                        // because CopyToNewName records each one as it is created.
                        return HandleErrorAndLeave(createdFiles, cmdLineParser.VerboseDefined);
                    }
                    autosarModelControl.LoadFiles(createdFiles);
                }
                else
                {
                    // Handle original files
                    autosarModelControl.LoadFiles(arxmlFiles);
                }

                // Stops here on any error collected so far, including schema, verbosity or load
                // errors, before the Python engine is created.
                if (ErrorRecordStore.Instance.NumberOfErrors > 0)
                {
                    return MainProgramFramework.ExitProgramWithoutSuccess(cmdLineParser.VerboseDefined, false);
                }

                // The engine is created with the Debug, Frames and Trace options turned on; one
                // engine is shared by all scripts.
                ScriptEngine scriptEngine = Python.CreateEngine(new Dictionary<string, object>{ {"Debug", true}, {"Frames", true}, {"Trace", true},});

                // Determine directory the assembly is located in
                var exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // An empty directory cannot be used to build the search path; a directory of 248
                // characters or more is also rejected, so for example a 250-character path records
                // CurrentDirectoryTooLong.
                if (string.IsNullOrEmpty(exeDir))
                {
                    // Report error
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.CurrentDirectoryInvalid, null));
                }
                else if (exeDir.Length >= 248)
                {
                    // Report error
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.CurrentDirectoryTooLong, null, exeDir));
                }

                if (ErrorRecordStore.Instance.NumberOfErrors > 0)
                {
                    return MainProgramFramework.ExitProgramWithoutSuccess(cmdLineParser.VerboseDefined, false);
                }

                // Must run before any script is compiled so that imports resolve against the full
                // search path.
                SetSearchPath(scriptEngine, cmdLineParser, exeDir);

                // Scripts run in the order the parser returns them; empty entries are skipped
                // rather than reported.
                foreach (var script in cmdLineParser.ScriptFiles())
                {
                    if (string.IsNullOrEmpty(script))
                    {
                        continue;
                    }

                    // Checked before each script, so an exception recorded by the previous script
                    // stops all later ones; this path exits without deleting copied files.
                    if (ErrorRecordStore.Instance.NumberOfErrors > 0)
                    {
                        return MainProgramFramework.ExitProgramWithoutSuccess(cmdLineParser.VerboseDefined, false);
                    }

                    ScriptSource scriptSource = scriptEngine.CreateScriptSourceFromFile(script);
                    CompiledCode code;
                    ScriptScope scope;

                    try
                    {
                        // Compiling separately from executing lets syntax errors be reported as
                        // CompileErrorsPythonScript with the engine's formatted message, ending
                        // the run and deleting copies.
                        code = scriptSource.Compile();
                    }
                    catch (Exception e)
                    {
                        string error = scriptEngine.GetService<ExceptionOperations>().FormatException(e);
                        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.CompileErrorsPythonScript, null, script, error));
                        return HandleErrorAndLeave(createdFiles, cmdLineParser.VerboseDefined);
                    }

                    // Each compiled script gets its own default scope, so variables set by one
                    // script are not seen by the next.
                    scope = code.DefaultScope;

                    // Register scope for model interface
                    scope.SetVariable("model", autosarModelControl.Model);
                    // Register input string arguments
                    foreach (var symbol in userVariableXmlReader.UserVariables)
                    {
                        // Variables from the XML file are set after "model", so a file variable
                        // with that name replaces the model in the scope.
                        scope.SetVariable(symbol.Key, symbol.Value);
                    }
                    foreach (var symbol in commandLineSymbolDefinitions)
                    {
                        // Command-line defines are set after the file variables; a name defined in
                        // both was already reported as an error, so Main exited before reaching
                        // this point.
                        scope.SetVariable(symbol.Key, symbol.Value);
                    }
                    // Set last, so "logger" always refers to the shared logger, whatever the
                    // variable names are.
                    scope.SetVariable("logger", logger);

                    try
                    {
                        // A runtime exception is recorded instead of rethrown; the error count
                        // check at the start of the next iteration then stops later scripts.
                        code.Execute();
                    }
                    catch (Exception e)
                    {
                        string error = scriptEngine.GetService<ExceptionOperations>().FormatException(e);
                        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.ExceptionThrownByPythonScript, null, error));
                    }
                }

                if (cmdLineParser.PostfixDefined)
                {
                    // Saving happens only in postfix mode, where the model came from the copies;
                    // without a postfix, changes made by scripts are not written.
                    autosarModelControl.Save();
                }
            }
            catch (Exception e)
            {
                // Any exception not caught by an inner handler is recorded with its message, and
                // copies made so far are deleted.
                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Exception, null, e.Message));
                return HandleErrorAndLeave(createdFiles, cmdLineParser.VerboseDefined);
            }

            // The final exit code depends only on the error count, so a script exception still
            // gives an unsuccessful exit even though the loop finished.
            return ErrorRecordStore.Instance.NumberOfErrors > 0
                ? MainProgramFramework.ExitProgramWithoutSuccess(false, false)
                : MainProgramFramework.ExitProgram(false, false);
        }

        /// <summary>
        /// Expects each define in the form name#value; for example "mode#fast" becomes the entry
        /// mode → fast.
        /// </summary>
        private static void EvaluateCommandLineSymbolDefinitions(
            VaseCmdLineParser cmdLineParser,
            UserVariableXmlReader userVariableXmlReader,
            IDictionary<string, string> commandLineSymbolDefinitions)
        {
            foreach (var symbol in cmdLineParser.Define)
            {
                // An empty define is reported and skipped.
                if (string.IsNullOrEmpty(symbol))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.EmptyDefineString, null));
                    continue;
                }

                // Splitting on '#' means a value containing '#' is rejected: "a#b#c" yields three
                // parts and records InvalidDefineString.
                var nameAndValue = symbol.Split('#');
                if (nameAndValue.Length != 2)
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.InvalidDefineString, null, symbol));
                    continue;
                }

                // The empty-name and empty-value checks do not skip the symbol, so "#x" is still
                // added under an empty name; Main's error count check afterwards prevents its use.
                if (string.IsNullOrEmpty(nameAndValue[0]))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.EmptyDefineName, null, symbol));
                }

                if (string.IsNullOrEmpty(nameAndValue[1]))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.EmptyDefineValue, null, symbol));
                }

                // A name also present in the variable file is reported but still added here; only
                // a repeat among the defines themselves is skipped.
                if (userVariableXmlReader.UserVariables.ContainsKey(nameAndValue[0]))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.RedefinitionForUserVariable, null, nameAndValue[0]));
                }

                if (commandLineSymbolDefinitions.ContainsKey(nameAndValue[0]))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableRedefinition, null, nameAndValue[0]));
                    // The first definition of a repeated name is kept; later ones only produce an
                    // error.
                    continue;
                }

                commandLineSymbolDefinitions.Add(nameAndValue[0], nameAndValue[1]);
            }
        }

        private static void SetSearchPath(ScriptEngine scriptEngine, VaseCmdLineParser cmdLineParser, string exeDir)
        {
            // Starts from the engine's default search paths and appends to them, so the defaults
            // are searched before anything added here.
            var searchPath = scriptEngine.GetSearchPaths();
            searchPath.Add(exeDir);
            // Adds the VaseSymbols.LibDir directory that sits beside the executable's directory;
            // GetFullPath resolves the ".." so a normalized path is stored.
            searchPath.Add(Path.GetFullPath(exeDir + "/../" + VaseSymbols.LibDir));
            // User-given -s entries come after the built-in directories; empty entries are
            // dropped.
            foreach (var entry in cmdLineParser.SearchPath)
            {
                if (!string.IsNullOrEmpty(entry))
                {
                    searchPath.Add(entry);
                }
            }
            // IRONPYTHONPATH entries come last; empty pieces from doubled or trailing separators
            // are dropped here.
            foreach (var entry in ContentsOfIronPythonPath())
            {
                if (!string.IsNullOrEmpty(entry))
                {
                    searchPath.Add(entry);
                }
            }
            // The engine only uses the new paths once this setter is called with the extended
            // list.
            scriptEngine.SetSearchPaths(searchPath);
        }

        /// <summary>
        /// Copies each input file next to itself with "_" plus the postfix before the extension,
        /// e.g. "model.arxml" with postfix "v2" becomes "model_v2.arxml"; returns false on the
        /// first failure, keeping the copies made so far in renamedFiles.
        /// </summary>
        private static bool CopyToNewName(IEnumerable<string> inFiles, string postfix, HashSet<string> renamedFiles)
        {
            foreach (string inFile in inFiles)
            {
                // Determine complete input file path
                string completeInputFilePath = Path.GetFullPath(inFile);
                // GetFullPath throws on malformed paths rather than returning empty; such
                // exceptions reach Main's outer catch.
                if (string.IsNullOrEmpty(completeInputFilePath))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.CurrentDirectoryCannotBeRetrieved, null, inFile));
                    return false;
                }

                // Assemble output file name
                var directory = Path.GetDirectoryName(completeInputFilePath);
                var originalFileName = Path.GetFileNameWithoutExtension(completeInputFilePath);
                var extension = Path.GetExtension(completeInputFilePath);
                // A name that is only an extension, such as ".arxml", has no base name and is
                // rejected.
                if (string.IsNullOrEmpty(originalFileName))
                {
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.BaseNamePathComponentMissing, null, completeInputFilePath));
                    return false;
                }

                string outputFilePathName = Path.Combine(directory, originalFileName + "_" + postfix + extension);

                // Overwrite existing file
                if (File.Exists(outputFilePathName))
                {
                    // Delete file before creating a new one in copy operation (implicit overwrite)
                    File.Delete(outputFilePathName);
                }

                // The earlier delete is needed because this File.Copy overload throws when the
                // target already exists.
                File.Copy(completeInputFilePath, outputFilePathName);
                // Recorded right after the copy so a later failure can delete every file created
                // in this run.
                renamedFiles.Add(outputFilePathName);
            }
            return true;
        }

        /// <summary>
        /// Callback for the command-line parser; it records the failure instead of throwing so
        /// parsing can go on with other files.
        /// </summary>
        private static void ReportProblem(string filename, Exception e)
        {
            ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.FileProcessingFailed, null, filename, e.Message));
        }

        /// <summary>
        /// Deletes the given files, usually the postfix copies from this run, then exits
        /// unsuccessfully; an exception from File.Delete would escape this method.
        /// </summary>
        private static int HandleErrorAndLeave(IEnumerable<string> filenames, bool verbose)
        {
            foreach (var filename in filenames)
            {
                File.Delete(filename);
            }
            return MainProgramFramework.ExitProgramWithoutSuccess(verbose, false);
        }

        /// <summary>
        /// Returns the IRONPYTHONPATH entries split on ';', e.g. "C:\a;;C:\b" gives "C:\a", "" and
        /// "C:\b"; an unset or empty variable gives an empty list.
        /// </summary>
        private static IEnumerable<string> ContentsOfIronPythonPath()
        {
            // In case that IRONPYTHONPATH is set, add its contents to the search path ...
            List<string> entries = new List<string>();
            var ironPythonPath = System.Environment.GetEnvironmentVariable("IRONPYTHONPATH");

            if (string.IsNullOrEmpty(ironPythonPath))
            {
                return entries;
            }
            else
            {
                entries.AddRange(ironPythonPath.Split(';'));
                return entries;
            }
        }


        /// <summary>
        /// Writes the option summary through MainProgramFramework.Tw; it is shown both for a help
        /// request and after a parse exception.
        /// </summary>
        private static void ShowHelpBanner()
        {
            MainProgramFramework.Tw.WriteLine("Usage: {0} <options>", ProductName);
            MainProgramFramework.Tw.WriteLine();
            MainProgramFramework.Tw.WriteLine("Options:");
            MainProgramFramework.Tw.WriteLine("  -a <filename>,     --arxml=<filename>      [0..*]: AUTOSAR model files to Load");
            MainProgramFramework.Tw.WriteLine("  -u <filename>,     --uservar=<filename>    [0..1]: Definition of user-defined variables");
            MainProgramFramework.Tw.WriteLine("  -s <filename>,     --searchpath=<pathame>  [0..*]: Additional user-defined search path entries");
            MainProgramFramework.Tw.WriteLine("  -p <postfix>,      --postfix=<postfix>     [0..1]: Postfix to add to the output file");
            MainProgramFramework.Tw.WriteLine("  -y <filename>,     --python=<filename>     [0..1]: Script");
            MainProgramFramework.Tw.WriteLine("  -l <int>,          --logverbosity=<int>    [0..1]: Threshold level for log output");
            MainProgramFramework.Tw.WriteLine("  -d <name>#<value>, --define=<name>#<value> [0..*]: user-defined variable with name and value");
            MainProgramFramework.Tw.WriteLine("  -h,                --help                  [0..1]: Display this help text");
            MainProgramFramework.Tw.WriteLine("  -v,                --verbose               [0..1]: Output verbose information");
        }
    }

    /// <summary>
    /// Encapsulation of reading the user variables in an XML file
    /// </summary>
    public sealed class UserVariableXmlReader
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UserVariableXmlReader()
        {
            // Starts empty so Main can query the dictionary even when no variable file is given.
            this.UserVariables = new Dictionary<string, string>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds name → value pairs in file order of reading; the private setter keeps callers from
        /// replacing the dictionary.
        /// </summary>
        public Dictionary<string, string> UserVariables { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the user-defined variables from the given XML file
        /// </summary>
        public void Read(string fileName)
        {
            // Every failure is recorded in ErrorRecordStore and the method returns, so callers
            // detect problems only through the error count.
            if (string.IsNullOrEmpty(fileName))
            {
                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.EmptyUserVariableFileNameArgument, null));
                return;
            }

            // Transform the provided file name into the absoulte file name
            string absoluteFilePathName;
            try
            {
                // GetFullPath throws on a malformed name, which is reported as
                // FileNameFormatInvalid instead of escaping.
                absoluteFilePathName = Path.GetFullPath(fileName);
            }
            catch (Exception)
            {
                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.FileNameFormatInvalid, null, fileName));
                return;
            }

            if (string.IsNullOrEmpty(absoluteFilePathName) || !File.Exists(absoluteFilePathName))
            {
                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableFileNotFound, null, fileName));
                return;
            }

            try
            {
                using (FileStream inputStream = File.OpenRead(fileName))
                {
                    // The schema is expected in a "Schema" folder beside the executing assembly,
                    // under the name held in VaseSymbols.UserVariableSchemaFile.
                    string inputDocumentSchemaPath = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Schema",
                        VaseSymbols.UserVariableSchemaFile);

                    if (string.IsNullOrEmpty(inputDocumentSchemaPath))
                    {
                        ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableFileSchemaIsMissing, null, inputDocumentSchemaPath));
                    }

                    var inputDocumentSettings = new XmlReaderSettings()
                    {
                        ConformanceLevel = ConformanceLevel.Document,
                        ValidationType = ValidationType.Schema
                    };

                    // Registers the schema for elements without a namespace, so the file is
                    // validated while it is being read.
                    inputDocumentSettings.Schemas.Add("", inputDocumentSchemaPath);
                    inputDocumentSettings.ValidationType = ValidationType.Schema;
                    // Schema errors and warnings go to ValidationHandler and are recorded instead
                    // of thrown; reading continues.
                    inputDocumentSettings.ValidationEventHandler += ValidationHandler;

                    // read document and ignore comments
                    using (XmlReader docReader = XmlReader.Create(inputStream, inputDocumentSettings))
                    {
                        // Building the XPathDocument reads the whole file, so all validation
                        // events are raised here, before the traversal starts.
                        var userVariablesDoc = new XPathDocument(docReader);
                        XPathNavigator userVariablesElement = userVariablesDoc.CreateNavigator();

                        // Moves from the root node to its first top-level child, which may be a
                        // comment before the document element.
                        userVariablesElement.MoveToFirstChild();
                        do
                        {
                            // Inside a do-while, continue jumps to the MoveToNext condition, so a
                            // comment is skipped by moving on to the next sibling.
                            if (userVariablesElement.NodeType == XPathNodeType.Comment)
                            {
                                continue;
                            }
                            // Any other top-level node type, such as a processing instruction,
                            // ends reading with Vase_NodeTypeInvalid.
                            if (userVariablesElement.NodeType != XPathNodeType.Element)
                            {
                                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Vase_NodeTypeInvalid, null, userVariablesElement.NodeType.ToString()));
                                return;
                            }

                            // Descends into the element; each of its children is expected to be a
                            // variable element carrying name and value attributes.
                            userVariablesElement.MoveToFirstChild();
                            do
                            {
                                if (userVariablesElement.NodeType == XPathNodeType.Comment)
                                {
                                    continue;
                                }
                                if (userVariablesElement.NodeType != XPathNodeType.Element)
                                {
                                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Vase_DataTypeInvalid, null, userVariablesElement.NodeType.ToString()));
                                    return;
                                }

                                // GetAttribute returns an empty string when the attribute is
                                // missing, so the IsNullOrEmpty check covers both an absent and an
                                // empty name.
                                var userVariableName = userVariablesElement.GetAttribute(VaseSymbols.UserVariableNameAttribute, "");
                                if (string.IsNullOrEmpty(userVariableName))
                                {
                                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableNameMissing, null));
                                    return;
                                }
                                var userVariableValue = userVariablesElement.GetAttribute(VaseSymbols.UserVariableValueAttribute, "");
                                if (string.IsNullOrEmpty(userVariableValue))
                                {
                                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableValueMissing, null, userVariableName));
                                    return;
                                }
                                // The first definition of a name wins; a second one stops reading,
                                // leaving the variables read so far in the dictionary.
                                if (UserVariables.ContainsKey(userVariableName))
                                {
                                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.UserVariableRedefinition, null, userVariableName));
                                    return;
                                }

                                UserVariables.Add(userVariableName, userVariableValue);

                            } while (userVariablesElement.MoveToNext());
                            // Returns to the outer element so the outer loop can step on to the
                            // next top-level sibling.
                            userVariablesElement.MoveToParent();
                        } while (userVariablesElement.MoveToNext());
                        userVariablesElement.MoveToParent();
                    }
                }
            }
            catch (Exception e)
            {
                // I/O and XML exceptions, for example a file that is not well formed, are recorded
                // with their message instead of being rethrown.
                ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Vase_ErrorReadingUserVariables, null, e.Message));
            }
        }

        /// <summary>
        /// Both severities are recorded with the Error factory, so even a schema warning makes Main
        /// stop at its error count check.
        /// </summary>
        private static void ValidationHandler(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Vase_VersionInfoInvalidSchema, null, e.Message));
                    break;
                case XmlSeverityType.Warning:
                    ErrorRecordStore.Instance.Add(ErrorRecordItemFactory.Error(ErrorId.Vase_VersionInfoSchemaMissing, null, e.Message));
                    break;

                default:
                    break;
            }
        }


        #endregion
    }
}
