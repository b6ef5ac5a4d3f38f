namespace PrireNor.MappingComponent.Model
{
    using System.Collections.Generic;
    using Prirenor.BusinessEntities.Mapping;

    /// <summary>
    /// Store the data of an element in a data source.
    /// </summary>
    public class DataSourceElement
    {
        /// <summary>
        /// Gets or sets the type of the element.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        public DataSourceElementType ElementType { get; set; }

        /// <summary>
        /// Gets or sets the field.
        /// </summary>
        /// <value>
        /// The field.
        /// </value>
        public IDataSourceElementField Field { get; set; }

        /// <summary>
        /// Gets or sets the port to elements.
        /// </summary>
        /// <value>
        /// The port to elements.
        /// </value>
        public List<DataSourceElement> PortToElements { get; set; }

        /// <summary>
        /// Gets or sets the port from element.
        /// </summary>
        /// <value>
        /// The port from element.
        /// </value>
        public DataSourceElement PortFromElement { get; set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public DataSource Parent { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceElement"/> class.
        /// </summary>
        public DataSourceElement()
        {
            // Only the outgoing list is created; PortFromElement, Field and Parent stay null until
            // they are set.
            this.PortToElements = new List<DataSourceElement>();
        }
    }
}
