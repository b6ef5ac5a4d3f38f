using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A cell of a decision table row.
    /// </summary>
    public class DecisionTableCell
    {
        public Argument Argument { get; set; }

        public Guid? Function { get; set; }

        public Operator Operator { get; set; }
    }
}
