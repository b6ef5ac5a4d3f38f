using Vision.Defs;

namespace PrireNor.PL.PersistenceEngine.Parameter
{
    /// <summary>
    /// This class maintain parameters on commands
    /// </summary>
    public class VisionParameter
    {
        private string parameterName;
        private Vision.Defs.EDataType dataType;
        private int size;
        private object value;
        private bool nullable;
        /// <summary>
        /// ColumnName is set only through its property. Neither constructor takes it.
        /// </summary>
        private string columnName;

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>The type of the parameter.</value>
        public Vision.Defs.EDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// Gets or sets the size of the parameter.
        /// </summary>
        /// <value>The size of the parameter.</value>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        /// <value>The value of the parameter.</value>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="VisionParameter"/> is nullable.
        /// </summary>
        /// <value><c>true</c> if nullable; otherwise, <c>false</c>.</value>
        public bool Nullable
        {
            get { return nullable; }
            set { nullable = value; }
        }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>The name of the column.</value>
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// Gets the format value.
        /// </summary>
        public string FormatValue
        {
            get 
            {
                // Builds SQL literal text. Null becomes the keyword null, and numbers and booleans
                // use their own ToString. Dates and guids are wrapped in single quotes. Strings
                // also double embedded quotes, e.g. O'Brien becomes 'O''Brien'.
                if (value == null)
                {
                    return "null";
                }

                switch (dataType)
                {
                    case EDataType.BigInt:
                    case EDataType.Int:
                    case EDataType.SmallInt:
                    case EDataType.TinyInt:
                        return this.value.ToString();

                    case EDataType.Boolean:
                        return this.value.ToString();

                    case EDataType.Decimal:
                    case EDataType.Real:
                        return this.value.ToString();

                    case EDataType.Money:
                    case EDataType.Float:
                        return this.value.ToString();

                    case EDataType.DateTime:
                    case EDataType.SmallDateTime:
                        return string.Format("'{0}'", this.value);

                    case EDataType.Char:
                    case EDataType.VarChar:
                    case EDataType.Text:
                    case EDataType.NChar:
                    case EDataType.NVarChar:
                    case EDataType.NText:
                        return "'" + this.value.ToString().Replace("'", "''") + "'";

                    // Binary, image and unlisted types have no literal form here and return null.
                    // A null value instead returns the text "null".
                    case EDataType.Binary:
                    case EDataType.VarBinary:
                        return null;

                    case EDataType.Image:
                        return null;

                    case EDataType.Guid:
                        return string.Format("'{0}'", this.value);

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisionParameter"/> class.
        /// </summary>
        public VisionParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisionParameter"/> class.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="size">The size.</param>
        /// <param name="value">The value.</param>
        public VisionParameter(string parameterName, EDataType dataType, int size, object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            // Parameters built this way are not nullable.
            this.nullable = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisionParameter"/> class.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="size">The size.</param>
        /// <param name="nullable">if set to <c>true</c> nullable property is true.</param>
        /// <param name="value">The value.</param>
        public VisionParameter(string parameterName, EDataType dataType, int size, bool nullable, object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            this.nullable = nullable;
        }
    }
}
