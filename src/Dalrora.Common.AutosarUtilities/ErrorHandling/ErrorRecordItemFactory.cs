using System.ComponentModel;
using System.Reflection;

namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// Makes error records, their message being the text of their <see cref="ErrorId"/> filled with the arguments.
  /// </summary>
  public static class ErrorRecordItemFactory
  {
    /// <summary>
    /// Makes an error.
    /// </summary>
    public static ErrorRecordItem Error(ErrorId id, object context, params object[] args)
    {
      return Create(ErrorSeverity.Error, id, args);
    }

    /// <summary>
    /// Makes a warning.
    /// </summary>
    public static ErrorRecordItem Warning(ErrorId id, object context, params object[] args)
    {
      return Create(ErrorSeverity.Warning, id, args);
    }

    /// <summary>
    /// Makes a fatal error.
    /// </summary>
    public static ErrorRecordItem Fatal(ErrorId id, object context, params object[] args)
    {
      return Create(ErrorSeverity.Fatal, id, args);
    }

    private static ErrorRecordItem Create(ErrorSeverity severity, ErrorId id, object[] args)
    {
      // GetField gives null for a value with no named member, such as a cast int, and
      // GetCustomAttribute gives null for a member without Description. Either case throws
      // NullReferenceException.
      var text = typeof(ErrorId).GetField(id.ToString()).GetCustomAttribute<DescriptionAttribute>().Description;
      // string.Format throws FormatException when a placeholder index is at or beyond args.Length.
      // Extra arguments are ignored.
      return new ErrorRecordItem(severity, id, string.Format(text, args));
    }
  }
}
