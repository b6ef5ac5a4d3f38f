namespace PrireNor.MappingComponent.Model
{
    /// <summary>
    /// Store the data of a field for a element in a data source.
    /// </summary>
    public class DataSourceElementFieldLiteralXpath : IDataSourceElementField
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }
        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        public string ValueType { get; set; }
        /// <summary>
        /// Gets or sets the format of the value.
        /// </summary>
        /// <value>
        /// The format of the value.
        /// </value>
        public string ValueFormat { get; set; }
        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        /// <value>
        /// The type of the field.
        /// </value>
        public DataSourceElementType FieldType { get; set; }
    }
}
