using System;

namespace Vector.DaVinci.Workflow.Logging
{
  /// <summary>
  /// Log output for scripts: a message is printed when its level is at or below the threshold.
  /// </summary>
  public class WorkflowLogging
  {
    /// <summary>
    /// The highest level printed; Int32.MinValue prints nothing.
    /// </summary>
    public int VerbosityThreshold { get; set; } = Int32.MinValue;

    /// <summary>
    /// Prints the message if its level is at or below the threshold.
    /// </summary>
    public void Log(int level, string message)
    {
      // With threshold 2, levels 1 and 2 print and level 5 does not.
      if (level <= VerbosityThreshold)
      {
        Console.WriteLine(message);
      }
    }
  }
}
