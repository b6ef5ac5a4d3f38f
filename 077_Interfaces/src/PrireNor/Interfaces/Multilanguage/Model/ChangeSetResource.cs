using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;

namespace Prirenor.Metadata.Multilanguage.Interfaces.Model
{
    /// <summary>
    /// The changed resources of one channel (resource category) of a language, with the catalog
    /// resources they are saved against.
    /// </summary>
    public class ChangeSetResource
    {
        public List<Resource> Resources { get; set; }

        public List<CatalogResource> CachedResources { get; set; }
    }
}
