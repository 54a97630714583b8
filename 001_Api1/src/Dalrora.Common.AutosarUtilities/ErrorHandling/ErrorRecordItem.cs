namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// A recorded error or warning with its message.
  /// </summary>
  public sealed class ErrorRecordItem
  {
    internal ErrorRecordItem(ErrorSeverity severity, ErrorId id, string message)
    {
      Severity = severity;
      Id = id;
      Message = message;
    }

    public ErrorSeverity Severity { get; private set; }

    public ErrorId Id { get; private set; }

    public string Message { get; private set; }

    public override string ToString()
    {
      return string.Format("{0} {1}: {2}", Severity, Id, Message);
    }
  }
}
