/*
 * Submodule metadata object with JSON content. It reports the SubModule catalog type and is set to
 * deploy with its parent.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class Submodule : MetadataObject
    {
        /// <summary>
        /// Initializes Json to "{}" so consumers never see null at first, and draws a fresh Guid
        /// with an empty name.
        /// </summary>
        public Submodule()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
            Json = "{}";
        }

        public Submodule(Guid id, string name)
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
            get { return Prirenor.Catalog.Objects.SubModule; }
        }

        public string Json { get; set; }
    }
}
