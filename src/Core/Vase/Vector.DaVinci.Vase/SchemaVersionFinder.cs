using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;

namespace Vector.DaVinci.Vase
{
    /// <summary>
    /// Finds the AUTOSAR schema version that an ARXML file names.
    /// </summary>
    internal static class SchemaVersionFinder
    {
        /// <summary>
        /// One namespace serves all 4.x releases, so the version must be taken from schemaLocation.
        /// </summary>
        private const string AutosarNamespace = "http://autosar.org/schema/r4.0";

        /// <summary>
        /// Returns the version in the root's xsi:schemaLocation for the AUTOSAR namespace ("4-2-2" for AUTOSAR_4-2-2.xsd),
        /// an empty string where none is named, and null where the root is not in the AUTOSAR namespace
        /// or the file cannot be read as XML.
        /// </summary>
        public static string FindSchemaVersion(string fileName)
        {
            try
            {
                using (var reader = XmlReader.Create(fileName))
                {
                    // Skips the declaration, comments and whitespace, and stops on the root
                    // element.
                    reader.MoveToContent();
                    if (reader.NamespaceURI != AutosarNamespace)
                    {
                        return null;
                    }
                    var schemaLocation = reader.GetAttribute("schemaLocation", XmlSchema.InstanceNamespace) ?? "";
                    return Regex.Match(schemaLocation, Regex.Escape(AutosarNamespace) + @"\s+\S*?AUTOSAR_(\S+)\.xsd").Groups[1].Value;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
