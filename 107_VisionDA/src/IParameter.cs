/*
 * Describes one command parameter: its name, data type, size, precision and scale, value and
 * direction, plus an optional source-column binding.
 */
using Vision.Defs;

namespace Vision.DA
{
    public interface IParameter
    {
        string ParameterName { get; set; }
        EDataType Type { get; set; }
        int Size { get; set; }
        byte Precision { get; set; }
        byte Scale { get; set; }
        object Value { get; set; }
        EParamDirection Direction { get; set; }
        string SourceColumn { get; set; }
        bool UseCurrentSourceColumnValue { get; set; }
    }
}
