/*
 * Module metadata object holding JSON content, reported as the Module catalog type and deployed
 * with its parent.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class Module : MetadataObject
    {
        /// <summary>
        /// Starts Json as "{}" rather than null, and assigns a new random Guid with an empty name.
        /// </summary>
        public Module()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
            Json = "{}";
        }

        public Module(Guid id, string name)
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
            get { return Prirenor.Catalog.Objects.Module; }
        }

        public string Json { get; set; }
    }
}
