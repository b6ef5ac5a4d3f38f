using System.Collections.Generic;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.Catalog.Tags.Entities
{
    /// <summary>
    /// Defines the I18NDefinition
    /// </summary>
    public class I18NDefinition
    {
        /// <summary>
        /// Gets or sets the ByTag
        /// </summary>
        public List<string> ByTag { get; set; }

        /// <summary>
        /// Gets or sets the ByJsonPath
        /// </summary>
        public List<ByJsonPath> ByJsonPath { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="I18NDefinition"/> class.
        /// </summary>
        public I18NDefinition()
        {
            // Both lists start empty, so the repository can add to them without first checking for
            // null.
            ByTag = new List<string>();
            ByJsonPath = new List<ByJsonPath>();
        }
    }

    /// <summary>
    /// Defines the ByJsonPath
    /// </summary>
    public class ByJsonPath
    {
        /// <summary>
        /// Gets or sets the Source
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the IdProperty
        /// </summary>
        public string IdProperty { get; set; }

        /// <summary>
        /// Gets or sets the LocalizableProperty
        /// </summary>
        public string LocalizableProperty { get; set; }
    }
}
