using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A column of a rule table.
    /// </summary>
    public class RuleTableColumn
    {
        public int? Index { get; set; }

        public int? Width { get; set; }
    }
}
