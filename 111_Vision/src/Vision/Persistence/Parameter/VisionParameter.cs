using System;
using Vision.Defs;

namespace Vision.Persistence.Parameter
{
    /// <summary>
    /// Represents a parameter for a SQl query
    /// </summary>
    public class VisionParameter
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public VisionParameter() { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="parameterName">Paremeter name</param>
        /// <param name="dataType">Parameter data type</param>
        /// <param name="size">Parameter size</param>
        /// <param name="value">Parameter value</param>
        public VisionParameter(String parameterName, EDataType dataType, Int32 size, Object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            // This overload always makes the parameter non-nullable.
            this.nullable = false;
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="parameterName">Paremeter name</param>
        /// <param name="dataType">Parameter data type</param>
        /// <param name="size">Parameter size</param>
        /// <param name="nullable">True if the parameter is nullable</param>
        /// <param name="value">Parameter value</param>
        public VisionParameter(String parameterName, EDataType dataType, Int32 size, Boolean nullable, Object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            this.nullable = nullable;
        }

        private string parameterName;
        
        /// <summary>
        /// Parameter name
        /// </summary>
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }

        private EDataType dataType;
        
        /// <summary>
        /// Parameter data type
        /// </summary>
        public EDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        private Int32 size;
        
        /// <summary>
        /// Parameter size
        /// </summary>
        public Int32 Size
        {
            get { return size; }
            set { size = value; }
        }

        private object value;
        
        /// <summary>
        /// Parameter value
        /// </summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private Boolean nullable;

        /// <summary>
        /// Should parameter can be null
        /// </summary>
        public Boolean Nullable
        {
            get { return nullable; }
            set { nullable = value; }
        }

        /// <summary>
        /// Set by neither constructor, so it is null until assigned.
        /// </summary>
        private string columnName;

        /// <summary>
        /// Column Name form database
        /// </summary>
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }
    }
}
