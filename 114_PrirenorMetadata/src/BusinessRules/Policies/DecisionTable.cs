/*
 * Stored shape of a decision table, with its columns, rows, optional size and context ids, tagged
 * with the DecisionTableJson object type.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A decision table of a policy version.
    /// </summary>
    public class DecisionTable : MetadataObjectAdapter
    {
        public override Objects Type => Objects.DecisionTableJson;

        public Item Item { get; set; }

        public List<DecisionTableColumn> Columns { get; set; }

        public List<DecisionTableRow> Rows { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        /// <summary>
        /// Starts as an empty list, so it is not null, unlike Columns and Rows, which stay null
        /// until set.
        /// </summary>
        public List<Guid?> Contexts { get; set; } = new List<Guid?>();
    }
}
