namespace PrireNor.MappingComponent.Model
{
    using System.Collections.Generic;
    using Prirenor.BusinessEntities.Mapping;

    /// <summary>
    /// This class manage the elements to process in an array.
    /// </summary>
    internal class DataSourceJsonArrayValue : IDataSourceArrayValue
    {
        /// <summary>
        /// Json paths that make up the array; StartIndex defaults to zero and ArrayItems is keyed
        /// by item index.
        /// </summary>
        public List<string> ArrayJsonXpaths { get; set; }

        /// <summary>
        /// Gets or sets the index of the start.
        /// </summary>
        /// <value>
        /// The index of the start.
        /// </value>
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the array items.
        /// </summary>
        /// <value>
        /// The array items.
        /// </value>
        public Dictionary<int, ArrayContainer> ArrayItems { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceJsonArrayValue"/> class.
        /// </summary>
        public DataSourceJsonArrayValue()
        {
            this.ArrayJsonXpaths = new List<string>();
            this.StartIndex = 0;
            this.ArrayItems = new Dictionary<int, ArrayContainer>();
        }
    }
}
