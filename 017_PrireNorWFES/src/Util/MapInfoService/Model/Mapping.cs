using System.Collections.Generic;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Represents a mapping
    /// </summary>
    public class Mapping
    {
        /// <summary>
        /// Returns or sets the mapping name
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Returns or sets the mapping's data sources
        /// </summary>
        public List<DataSource> Sources { get; set; }

        /// <summary>
        /// Returns the data source set as from
        /// </summary>
        public DataSource FirstSource { get; set; }
        /// <summary>
        /// Returns the data source set as last
        /// </summary>
        public DataSource LastSource { get; set; }

        /// <summary>
        /// Starts with an empty source list; FirstSource and LastSource stay null until set and are
        /// not tied to the list contents.
        /// </summary>
        public Mapping()
        {
            // Lets callers add sources without a null check.
            this.Sources = new List<DataSource>();
        }
    }
}
