/*
 * Describes one culture as a metadata object: display name, country, language and an enabled flag,
 * under the Globalization catalog type.
 */
using System;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class Globalization : MetadataObject
    {
        public string CultureDisplayName { get; set; }

        public string Country { get; set; }

        public string Language { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Gives the base class no id or name and leaves every field at its default, including
        /// Enabled as false.
        /// </summary>
        public Globalization()
        {
        }

        public Globalization(Guid id, string name, string cultureDisplayName, string country, string language, bool enabled)
            : base(id, name)
        {
            this.CultureDisplayName = cultureDisplayName;
            this.Country = country;
            this.Language = language;
            this.Enabled = enabled;
        }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Globalization; }
        }
    }
}
