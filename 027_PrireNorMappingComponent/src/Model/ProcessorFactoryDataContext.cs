namespace PrireNor.MappingComponent.Model
{
    /// <summary>
    /// Data context for the processor factory.
    /// </summary>
    public class ProcessorFactoryDataContext
    {
        /// <summary>
        /// Gets or sets the first type of the data sourc.
        /// </summary>
        /// <value>
        /// The first type of the data sourc.
        /// </value>
        public DataSourceTypes FirstDataSourceType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is number negative].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is number negative]; otherwise, <c>false</c>.
        /// </value>
        public bool IsNumberNegative { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorFactoryDataContext"/> class.
        /// </summary>
        public ProcessorFactoryDataContext()
        {
            // Defaults to the PrirenorModel type, which is the only type bound in
            // DataSourceFactory.
            FirstDataSourceType = DataSourceTypes.PrirenorModel;
            IsNumberNegative = false;
        }
    }
}
