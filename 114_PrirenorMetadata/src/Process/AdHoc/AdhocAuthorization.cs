using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Who may start a live (ad hoc) process: users and user groups.
    /// </summary>
    public class AdhocAuthorization : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocAuthorization; }
        }

        public List<AuthorizationItem> Values { get; set; }
    }
}
