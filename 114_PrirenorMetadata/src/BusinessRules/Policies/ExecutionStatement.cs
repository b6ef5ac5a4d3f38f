using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A statement of a rule: set a definition to an argument, or run a function.
    /// </summary>
    public class ExecutionStatement
    {
        public ExecutionStatementType Type { get; set; }

        public Argument Argument { get; set; }

        public Guid? Definition { get; set; }

        public Function Function { get; set; }
    }
}
