/*
 * Metadata object holding a language definition as a single string, and reporting the
 * GlobalLanguageDefinition catalog type. Both constructors call Initialize, so it is not deployed
 * with its parent.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class GlobalLanguageDefinition : MetadataObject
    {
        public string Definition { get; set; }

        /// <summary>
        /// Draws a new random Guid, so default-built definitions get distinct ids; Definition stays
        /// null.
        /// </summary>
        public GlobalLanguageDefinition()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
        }

        public GlobalLanguageDefinition(Guid id, string name, string languageDefinition)
            : base(id, name)
        {
            Initialize();
            Definition = languageDefinition;
        }

        private void Initialize()
        {
            DeployOnParent = false;
        }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.GlobalLanguageDefinition; }
        }
    }
}
