using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A precondition of a policy version: conditions joined by an operator.
    /// </summary>
    public class Precondition : MetadataObjectAdapter
    {
        public override Objects Type => Objects.PreconditionJson;

        public Item Item { get; set; }

        public List<Condition> Conditions { get; set; } = new List<Condition>();

        public string Operator { get; set; }

        public List<Guid?> Contexts { get; set; } = new List<Guid?>();
    }
}
