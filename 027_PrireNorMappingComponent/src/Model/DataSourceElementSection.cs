namespace PrireNor.MappingComponent.Model
{
    /// <summary>
    /// Store the data of a section in a data source.
    /// </summary>
    public class DataSourceElementSection
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
    }
}
