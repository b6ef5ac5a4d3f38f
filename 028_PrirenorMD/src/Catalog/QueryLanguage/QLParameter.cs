/*
 * Describes one parameter of a QLScript: name, data type, size and value.
 */
using System;
using Vision.Defs;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public class QLParameter
    {
        public QLParameter(string parameterName, EDataType dataType, int size, string content)
        {
            ParameterName = parameterName;
            DataType = dataType;
            Size = size;
            // The constructor takes the content as a string, but the property is typed Object, so
            // it can later hold a value of any type.
            Content = content;
        }

        public string ParameterName { get; set; }

        public EDataType DataType { get; set; }

        public int Size { get; set; }

        public Object Content { get; set; }
    }
}
