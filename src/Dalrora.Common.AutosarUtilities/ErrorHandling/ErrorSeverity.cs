namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// How bad a recorded item is.
  /// </summary>
  public enum ErrorSeverity
  {
    /// <summary>
    /// Severity rises in declaration order, and Warning is 0, the default value.
    /// </summary>
    Warning,
    Error,
    Fatal
  }
}
