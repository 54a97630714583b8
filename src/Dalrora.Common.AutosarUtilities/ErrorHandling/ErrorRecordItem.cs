namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// A recorded error or warning with its message.
  /// </summary>
  public sealed class ErrorRecordItem
  {
    private readonly string text;

    internal ErrorRecordItem(ErrorSeverity severity, ErrorId id, string message)
    {
      Severity = severity;
      // The text is fixed at creation and names severity and id, for example "Warning
      // COMPONENT_WARNING: path: message".
      text = string.Format("{0} {1}: {2}", severity, id, message);
    }

    public ErrorSeverity Severity { get; private set; }

    public override string ToString()
    {
      return text;
    }
  }
}
