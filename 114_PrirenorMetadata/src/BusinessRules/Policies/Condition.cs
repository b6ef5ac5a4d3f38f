using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A condition: an operator applied to one or two arguments.
    /// </summary>
    public class Condition
    {
        public EConditionType Type { get; set; }

        public List<Argument> Arguments { get; set; }

        public Operator Operator { get; set; }

        public string Description { get; set; }
    }
}
