using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Provider-neutral parameter; each provider maps EDataType and EParamDirection to its own
    /// ADO.NET types.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Parameter name
        /// </summary>
        string ParameterName { get; set; }

        /// <summary>
        /// Parameter data type
        /// </summary>
        EDataType Type { get; set; }

        /// <summary>
        /// Size
        /// </summary>
        int Size { get; set; }

        /// <summary>
        /// Precision (decimal point length)
        /// </summary>
        byte Precision { get; set; }

        /// <summary>
        /// Scale (decimal places)
        /// </summary>
        byte Scale { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Direction
        /// </summary>
        EParamDirection Direction { get; set; }

        /// <summary>
        /// Defines the SourceColumn for a given datatable
        /// </summary>
        string SourceColumn { get; set; }

        /// <summary>
        /// Gets or sets whether the source column is nullable.
        /// This allows SqlCommandBuilder to determine whether
        /// to create AllowDBNull = true in added columns during
        /// Fill operations/FillSchema.
        /// </summary>
        bool UseCurrentSourceColumnValue { get; set; }
        /// <summary>
        /// TypeName to be used while Imports
        /// </summary>
        string TypeName { get; set; }
    }
}
