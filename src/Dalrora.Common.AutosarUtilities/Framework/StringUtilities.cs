using System.IO;

namespace Vector.DaVinci.Framework.Common
{
  /// <summary>
  /// String helpers.
  /// </summary>
  public static class StringUtilities
  {
    /// <summary>
    /// Joins path parts with the platform's directory separator.
    /// </summary>
    public static string AppendWithBackslash(params string[] parts)
    {
      // A rooted later part drops every part before it, so ("a", "/b") gives "/b".
      return Path.Combine(parts);
    }
  }
}
