/*
 * Resource metadata object with JSON content, deployed with its parent and reported as the
 * Resource catalog type.
 */
using System;
using System.Xml.Serialization;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;

namespace Prirenor.MD.BusinessEntities.Multilanguage
{
    public class Resource : MetadataObject
    {
        /// <summary>
        /// Both constructors set Json to "{}", so a new resource reads as an empty object; this one
        /// also takes a new Guid.
        /// </summary>
        public Resource()
            : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
            Json = "{}";
        }

        public Resource(Guid id, string name)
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
            get { return Prirenor.Catalog.Objects.Resource; }
        }

        public string Json { get; set; }
    }
}
