namespace Vector.DaVinci.Vase
{
    /// <summary>
    /// Names of Vase's folders, files and user variable attributes.
    /// </summary>
    internal static class VaseSymbols
    {
        /// <summary>
        /// Resolved as a sibling of the executable's directory when building the search path.
        /// </summary>
        internal static string LibDir { get { return "Lib"; } }
        /// <summary>
        /// Looked up in the Schema folder next to the assembly.
        /// </summary>
        internal static string UserVariableSchemaFile { get { return "UserVariables.xsd"; } }
        internal static string UserVariableNameAttribute { get { return "name"; } }
        internal static string UserVariableValueAttribute { get { return "value"; } }
    }
}
