/*
 * Describes one named, typed, sized parameter for a query-language script; both constructors only
 * copy their arguments into settable properties.
 */
namespace Prirenor.MD.Catalog.QueryLanguage
{
    using Prirenor.DA.Defs;

    public class QLParameter
    {
        public QLParameter(string parameterName, EDataType dataType, int size, string content)
        {
            ParameterName = parameterName;
            DataType = dataType;
            Size = size;
            Content = content;
        }
        
        /// <summary>
        /// A string argument selects the string overload and any other value selects this one; both
        /// end up in the object-typed Content.
        /// </summary>
        public QLParameter(string parameterName, EDataType dataType, int size, object content)
        {
            ParameterName = parameterName;
            DataType = dataType;
            Size = size;
            Content = content;
        }

        public string ParameterName { get; set; }
        public EDataType DataType { get; set; }
        public int Size { get; set; }
        public object Content { get; set; }
    }
}
