/*
 * Lists each kind of recorded error and warning, with its message template in a Description
 * attribute. ErrorRecordItemFactory finds the template by reflection on the member's name and
 * fills it with string.Format. ErrorRecordItem then puts the severity and the member name in
 * front. Renaming a member therefore changes printed text that the tests look for, such as 'Error
 * InvalidDefineString: ...'.
 */
using System.ComponentModel;

namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// The kinds of recorded errors and warnings, each with its message; {0}, {1} stand for the arguments.
  /// </summary>
  public enum ErrorId
  {
    /// <summary>
    /// The two-files test expects the file path as {0} and the message as {1}, as in 'Warning
    /// COMPONENT_WARNING: &lt;dir&gt;/copy.arxml: /Demo/Engine ...'.
    /// </summary>
    [Description("{0}: {1}")]
    COMPONENT_WARNING,
    [Description("Input file {0} does not exist.")]
    INPUT_FILE_DOES_NOT_EXIST,
    [Description("Model file cannot be opened: {0}")]
    MODEL_FILE_CANNOT_BE_OPENED,
    [Description("Model file cannot be deleted: {0}")]
    MODEL_FILE_CANNOT_BE_DELETED,
    [Description("XML schema error: {0}")]
    XML_SCHEMA_ERROR,
    [Description("XML schema file not found: {0}")]
    XML_SCHEMA_FILE_NOT_FOUND,
    [Description("XML validation error: {0}")]
    XML_VALIDATION_ERROR,
    [Description("XML validation warning: {0}")]
    XML_VALIDATION_WARNING,
    [Description("Invalid switch argument: {0}")]
    InvalidSwitchArgument,
    [Description("No AUTOSAR root namespace found in {0}.")]
    RootNameSpaceNotFound,
    [Description("Unsupported AUTOSAR schema version '{0}' in {1}.")]
    UnsupportedSchemaVersion,
    [Description("The program's directory is invalid.")]
    CurrentDirectoryInvalid,
    [Description("The program's directory is too long: {0}")]
    CurrentDirectoryTooLong,
    [Description("The full path of {0} cannot be retrieved.")]
    CurrentDirectoryCannotBeRetrieved,
    [Description("The path {0} has no file name.")]
    BaseNamePathComponentMissing,
    [Description("Processing of {0} failed: {1}")]
    FileProcessingFailed,
    [Description("Python script {0} does not compile: {1}")]
    CompileErrorsPythonScript,
    [Description("The Python script raised an exception: {0}")]
    ExceptionThrownByPythonScript,
    [Description("Exception: {0}")]
    Exception,
    /// <summary>
    /// A template without placeholders ignores any arguments passed to it.
    /// </summary>
    [Description("A define string is empty.")]
    EmptyDefineString,
    /// <summary>
    /// &lt;name&gt;#&lt;value&gt; is the -d syntax, so Name#Value defines Name with the value
    /// Value.
    /// </summary>
    [Description("Invalid define string {0}: <name>#<value> expected.")]
    InvalidDefineString,
    [Description("The define string {0} has no name.")]
    EmptyDefineName,
    [Description("The define string {0} has no value.")]
    EmptyDefineValue,
    [Description("The user variable {0} is defined again on the command line.")]
    RedefinitionForUserVariable,
    [Description("The user variable file name is empty.")]
    EmptyUserVariableFileNameArgument,
    [Description("The file name {0} is invalid.")]
    FileNameFormatInvalid,
    [Description("User variable file {0} not found.")]
    UserVariableFileNotFound,
    [Description("The user variable schema {0} is missing.")]
    UserVariableFileSchemaIsMissing,
    [Description("The user variable file has a node of type {0} where an element is expected.")]
    Vase_NodeTypeInvalid,
    [Description("The user variable file has a node of type {0} where a variable is expected.")]
    Vase_DataTypeInvalid,
    [Description("A user variable has no name.")]
    UserVariableNameMissing,
    [Description("The user variable {0} has no value.")]
    UserVariableValueMissing,
    /// <summary>
    /// Filled with the variable's name, as in 'The user variable a is defined twice.' for -d a#1 -d
    /// a#2.
    /// </summary>
    [Description("The user variable {0} is defined twice.")]
    UserVariableRedefinition,
    [Description("Error reading the user variables: {0}")]
    Vase_ErrorReadingUserVariables,
    [Description("The user variable file does not match its schema: {0}")]
    Vase_VersionInfoInvalidSchema,
    [Description("User variable file validation warning: {0}")]
    Vase_VersionInfoSchemaMissing
  }
}
