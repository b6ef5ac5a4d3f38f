using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// An entity of a live (ad hoc) process.
    /// </summary>
    public class AdhocEntity : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocEntity; }
        }

        public List<AdhocAttribute> Attributes { get; set; }
    }
}
