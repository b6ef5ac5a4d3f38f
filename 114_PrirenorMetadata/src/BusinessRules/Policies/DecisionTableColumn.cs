using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A column of a decision table, headed by a vocabulary definition or a function.
    /// </summary>
    public class DecisionTableColumn
    {
        public Guid? Definition { get; set; }

        public Guid? Function { get; set; }

        public int Index { get; set; }

        public int Width { get; set; }
    }
}
