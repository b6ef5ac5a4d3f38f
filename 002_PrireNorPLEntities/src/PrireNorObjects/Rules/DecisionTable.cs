/*
 * Persistence mapping for a decision table in BADecisionTable. The row holds its id, guid and
 * deployment state and its code column read through a wrapper type. As composition parts it
 * belongs to a PolicyItem, and in turn it owns a list of RuleCode rows linked back by
 * idBADecisionTable.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
    [Table("BADecisionTable", TableContentType.Metadata)]
    public abstract class DecisionTable
    {
        #region Attributes

        [TypeColumn("Id"),
        Column("idBADecisionTable", CanBeNull = false)]
        public abstract int idBADecisionTable { get; set; }

        /// <summary>
        /// Get-only, so the code column is read through the CDesicionTableDepVOWrapper type and is
        /// not assigned through this property.
        /// </summary>
        [Column("xmlCode", CanBeNull = false)]
        public abstract CDesicionTableDepVOWrapper xmlCode { get; }

        [Column("guidBADecisionTable", CanBeNull = false),
        TypeColumn("Guid")]
        public abstract Guid guidBADecisionTable { get; set; }

        /// <summary>
        /// Deployment state as a plain int.
        /// </summary>
        [Column("dplyBADecisionTable", CanBeNull = false)]
        public abstract int dplyBADecisionTable { get; set; }

        #endregion Atributos

        #region Relations database

        /// <summary>
        /// Marks the PolicyItem as the composition owner; it is required, so every decision table
        /// has one.
        /// </summary>
        [Column("idBAPolicyItem", CanBeNull = false),
        CompositionMultipleRelationOwner(true)]
        public abstract PolicyItem idBAPolicyItem { get; set; }

        /// <summary>
        /// Parts owned by this table, found through their idBADecisionTable column.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBADecisionTable")]
        public abstract List<RuleCode> RuleCodeList { get; set; }

        #endregion Relaciones de la base de datos

    }
}
