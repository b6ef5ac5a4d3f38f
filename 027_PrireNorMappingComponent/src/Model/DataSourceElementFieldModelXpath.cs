namespace PrireNor.MappingComponent.Model
{
    /// <summary>
    /// Store the data of a field for a element in a data source.
    /// </summary>
    public class DataSourceElementFieldModelXpath : IDataSourceElementField
    {
        /// <summary>
        /// Gets or sets the prirenor xpath.
        /// </summary>
        /// <value>
        /// The prirenor xpath.
        /// </value>
        public PrirenorXpath PrirenorXpath { get; set; }

        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        /// <value>
        /// The type of the field.
        /// </value>
        public DataSourceElementType FieldType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceElementFieldModelXpath"/> class.
        /// </summary>
        public DataSourceElementFieldModelXpath()
        {
            // PrirenorXpath is created up front so its properties can be set directly; its Guids
            // start as Guid.Empty.
            this.PrirenorXpath = new PrirenorXpath();
        }
    }

    /// <summary>
    /// Store the detail data for a field with a prirenor xpath.
    /// </summary>
    public class PrirenorXpath
    {
        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        /// <value>
        /// The xpath.
        /// </value>
        public string Xpath { get; set; }

        /// <summary>
        /// Gets or sets the context entity.
        /// </summary>
        /// <value>
        /// The context entity.
        /// </value>
        public System.Guid ContextEntity { get; set; }

        /// <summary>
        /// Gets or sets the related entity.
        /// </summary>
        /// <value>
        /// The related entity.
        /// </value>
        public System.Guid RelatedEntity { get; set; }
    }
}
