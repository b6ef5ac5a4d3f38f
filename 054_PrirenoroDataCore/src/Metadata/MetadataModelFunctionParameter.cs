namespace Prirenor.oData.Core.Metadata
{
    enum MetadataModelFunctionParameterType
    {
        Simple,
        Entity,
        Collection
    }

    /// <summary>
    /// Describes one declared function parameter, its kind and its data type name.
    /// </summary>
    class MetadataModelFunctionParameter
    {
        /// <summary>
        /// Gets/sets the name of the parameter
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Gets/sets the type of the parameter
        /// </summary>
        internal MetadataModelFunctionParameterType ParameterType { get; set; }

        /// <summary>
        /// Gets/sets the data type of the parameter
        /// </summary>
        internal string Type { get; set; }

    }
}
