/*
 * Describes a localizable catalog resource with its values per language code, and reports its
 * catalog type as Resource by overriding the base Type, which would otherwise throw.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage
{
    public class CatalogResource : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Resource; }
        }    

        public  string Category { get; set; }

        public  string Uri { get; set; }

        /// <summary>
        /// Only DefaultValue is tagged Ignore; the other own properties carry no Metadata
        /// attribute.
        /// </summary>
        [Metadata(PropertyType = PropertyType.Ignore)]
        public string DefaultValue { get; set; }

        public  string Field { get; set; }

        public List<LanguageValue> Languages { get; set; }

        /// <summary>
        /// Languages starts as an empty list, so callers can add values without a null check.
        /// </summary>
        public CatalogResource()
        {
            Languages = new List<LanguageValue>();
        }
    }

    public class LanguageValue
    {
        public  string Code { get; set; }
        public  string Value { get; set; }
    }
}
