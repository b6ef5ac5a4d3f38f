/*
 * Language metadata object whose content is a JSON string; both constructors set it to deploy with
 * its parent.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    [Serializable]
    public class Language : MetadataObject
    {
        /// <summary>
        /// Seeds Json with an empty JSON object so it is not null right after construction. It also
        /// draws a fresh Guid with an empty name.
        /// </summary>
        public Language()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
            Json = "{}";
        }

        public Language(Guid id, string name)
            : base(id, name)
        {
            Initialize();
            Json = "{}";
        }

        private void Initialize()
        {
            DeployOnParent = true;
        }

        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Language; }
        }

        public string Json { get; set; }
    }
}
