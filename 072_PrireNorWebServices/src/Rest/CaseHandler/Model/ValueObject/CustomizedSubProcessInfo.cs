namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    /// <summary>
    /// Value object that describe the information associated with a customized subprocess
    /// </summary>
    public class CustomizedSubProcessInfo
    {
        /// <summary>
        /// Holds the id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Holds the column name
        /// </summary>
        private string _columnName;

        /// <summary>
        /// Holds the column display name
        /// </summary>
        private string _columnDisplayName;

        /// <summary>
        /// Holds the column data type
        /// </summary>
        private string _columnDataType;

        /// <summary>
        /// Holds the value
        /// </summary>
        private object _value;

        /// <summary>
        /// Gets or sets the id case.
        /// </summary>
        /// <value>The id case.</value>
        public int IdCase
        {
            // Each property below only wraps its backing field, with no validation.
            get { return this._idCase; }
            set { this._idCase = value; }
        }

        /// <summary>
        /// Gets or sets the column name.
        /// </summary>
        /// <value>The column name.</value>
        public string ColumnName
        {
            get { return this._columnName; }
            set { this._columnName = value; }
        }

        /// <summary>
        /// Gets or sets the column display name.
        /// </summary>
        /// <value>The column display name.</value>
        public string ColumnDisplayName
        {
            get { return this._columnDisplayName; }
            set { this._columnDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            // Held as object, so the real type depends on the source column; ColumnDataType
            // describes it but is not enforced.
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Gets or sets the column data type.
        /// </summary>
        /// <value>The column data type.</value>
        public string ColumnDataType
        {
            // A free-form string; the class does not check it against Value.
            get { return this._columnDataType; }
            set { this._columnDataType = value; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomizedSubProcessInfo"/> is added it to the function in de Parameters class
        /// </summary>
        public CustomizedSubProcessInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomizedSubProcessInfo" /> class
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="columnName">The column name</param>
        /// <param name="columnDisplayName">The column display name</param>
        /// <param name="columnDataType">The column data type</param>
        /// <param name="value">The value.</param>
        public CustomizedSubProcessInfo(int idCase, string columnName, string columnDisplayName, string columnDataType, object value)
        {
            // The parameter order differs from the assignment order, but each value still goes to
            // its own property.
            this.IdCase = idCase;
            this.ColumnName = columnName;
            this.ColumnDisplayName = columnDisplayName;
            // Stored as given; null is allowed.
            this.Value = value;
            this.ColumnDataType = columnDataType;
        }
    }
}
