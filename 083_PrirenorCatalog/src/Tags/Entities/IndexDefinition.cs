using System.Xml.Serialization;
namespace Prirenor.Catalog.Tags.Entities
{
    /// <summary>
    /// Defines the IndexDefinition
    /// </summary>
    public class IndexDefinition
    {
        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the SourceClassType
        /// </summary>
        public string SourceClassType { get; set; }
        /// <summary>
        /// Gets or sets the SourceClassTypeInt
        /// </summary>
        public int? SourceClassTypeInt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexDefinition"/> class.
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="sourceClassType">The sourceClassType<see cref="string"/></param>
        /// <param name="sourceClassTypeInt">The sourceClassTypeInt<see cref="int?"/></param>
        public IndexDefinition(string name, string sourceClassType, int? sourceClassTypeInt)
        {
            // SourceClassTypeInt is expected to be the numeric value of the Objects member named
            // by SourceClassType; this constructor does not check that the two match.
            this.Name = name;
            this.SourceClassType = sourceClassType;
            this.SourceClassTypeInt = sourceClassTypeInt;
        }
    }
}
