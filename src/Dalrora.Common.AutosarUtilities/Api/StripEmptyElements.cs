namespace Vector.DaVinci.Workflow.Control.Api
{
  /// <summary>
  /// The stylesheet that copies a saved model file, leaving out each element with no child element,
  /// no attribute and no text but white space.
  /// </summary>
  public static class StripEmptyElements
  {
    /// <summary>
    /// The stylesheet, XSLT 1.0.
    /// </summary>
    public const string Stylesheet = @"<xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
  <xsl:output method=""xml"" encoding=""UTF-8"" indent=""yes""/>
  <xsl:strip-space elements=""*""/>
  <xsl:template match=""@*|node()"">
    <xsl:copy>
      <xsl:apply-templates select=""@*|node()""/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match=""*[not(*) and not(@*) and not(normalize-space())]""/>
</xsl:stylesheet>";
  }
}
