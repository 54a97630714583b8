using System;
using System.IO;
using Vector.DaVinci.Workflow.ErrorHandling;

namespace Vector.DaVinci.Framework.Common
{
  /// <summary>
  /// Base of a command-line program: prints its title at the start and the recorded errors and warnings at the exit.
  /// </summary>
  public class MainProgramFramework
  {
    /// <summary>
    /// The store of errors and warnings printed at the exit.
    /// </summary>
    public static ErrorRecordStore ErrorHandling { get; set; }

    /// <summary>
    /// The program's output.
    /// </summary>
    public static TextWriter Tw
    {
      // This is read on each use, so Console.SetOut also redirects output that comes later.
      get { return Console.Out; }
    }

    /// <summary>
    /// Prints the title line.
    /// </summary>
    public static void Start(string productName, string productVersion)
    {
      Tw.WriteLine("{0} {1}", productName, productVersion);
    }

    /// <summary>
    /// Prints the recorded items and returns the exit code of success.
    /// </summary>
    /// <param name="verbose">Adds the count of errors and warnings.</param>
    /// <param name="reserved">Not used.</param>
    public static int ExitProgram(bool verbose, bool reserved)
    {
      Report(verbose);
      // The exit code ignores the recorded errors; the caller decides by picking this method or
      // the one below.
      return 0;
    }

    /// <summary>
    /// Prints the recorded items and returns the exit code of failure.
    /// </summary>
    /// <param name="verbose">Adds the count of errors and warnings.</param>
    /// <param name="reserved">Not used.</param>
    public static int ExitProgramWithoutSuccess(bool verbose, bool reserved)
    {
      Report(verbose);
      return 1;
    }

    private static void Report(bool verbose)
    {
      // ErrorHandling starts as null and must be set before either exit method runs, or this line
      // throws NullReferenceException.
      foreach (var item in ErrorHandling.Items)
      {
        Tw.WriteLine(item);
      }
      if (verbose)
      {
        // Warnings are all items minus errors. For example, 3 items holding one Error and one
        // Fatal print "2 error(s), 1 warning(s)".
        Tw.WriteLine("{0} error(s), {1} warning(s)", ErrorHandling.NumberOfErrors, ErrorHandling.Items.Count - ErrorHandling.NumberOfErrors);
      }
    }
  }
}
