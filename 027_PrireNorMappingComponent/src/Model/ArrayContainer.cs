namespace PrireNor.MappingComponent.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// This class manage the elements to process in an array.
    /// </summary>
    public class ArrayContainer
    {
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public Dictionary<DataSourceElement, IDataSourceArrayValue> Items { get; set; }

        /// <summary>
        /// Gets the array elements.
        /// </summary>
        /// <value>
        /// The array elements.
        /// </value>
        public IEnumerable<DataSourceElement> ArrayElements
        {
            get
            {
                // Keys and values are live views of the dictionary, so later changes to Items show
                // up in them.
                return this.Items.Keys;
            }
        }

        /// <summary>
        /// Gets the array values.
        /// </summary>
        /// <value>
        /// The array values.
        /// </value>
        public IEnumerable<IDataSourceArrayValue> ArrayValues
        {
            get
            {
                return this.Items.Values;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayContainer"/> class.
        /// </summary>
        public ArrayContainer()
        {
            // Items is created empty so the two views never see null unless a caller replaces it
            // with null.
            this.Items = new Dictionary<DataSourceElement, IDataSourceArrayValue>();
        }
    }
}
