using System.Collections.Generic;
using System.Linq;

namespace Vector.DaVinci.Workflow.ErrorHandling
{
  /// <summary>
  /// The program's one store of recorded errors and warnings.
  /// </summary>
  public sealed class ErrorRecordStore
  {
    /// <summary>
    /// List is not synchronised, so items must be added from one thread at a time.
    /// </summary>
    private readonly List<ErrorRecordItem> items = new List<ErrorRecordItem>();

    private ErrorRecordStore()
    {
    }

    /// <summary>
    /// The store.
    /// </summary>
    public static ErrorRecordStore Instance { get; } = new ErrorRecordStore();

    /// <summary>
    /// The recorded items, in the order they were added.
    /// </summary>
    public IReadOnlyList<ErrorRecordItem> Items
    {
      // This hands out the live list, so later additions show. Enumerating it while Add runs
      // throws InvalidOperationException.
      get { return items; }
    }

    /// <summary>
    /// The number of errors and fatal errors.
    /// </summary>
    public int NumberOfErrors
    {
      // Everything that is not a Warning counts, so Fatal counts too. The count is recomputed on
      // each read.
      get { return items.Count(i => i.Severity != ErrorSeverity.Warning); }
    }

    /// <summary>
    /// Records an item.
    /// </summary>
    public void Add(ErrorRecordItem item)
    {
      items.Add(item);
    }
  }
}
