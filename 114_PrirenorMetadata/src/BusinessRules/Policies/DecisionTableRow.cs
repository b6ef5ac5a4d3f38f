using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A row of a decision table.
    /// </summary>
    public class DecisionTableRow
    {
        public List<DecisionTableCell> Cells { get; set; }
    }
}
