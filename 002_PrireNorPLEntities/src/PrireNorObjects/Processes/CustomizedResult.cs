/*
 * Describes a row of the CustomizedResult metadata table: an id, two nullable flags, a Guid and a
 * dply value, a list of CustomizedResultColumn parts, and three owner links. An Application or a
 * WorkflowClass can own it through idCustomizedResult. A WorkflowClass can also own it through
 * idSubProcessCustomizedResult.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes {
    [TableAttribute("CustomizedResult", TableContentType.Metadata)]
    public abstract class CustomizedResult {
        [TypeColumnAttribute("Id"), ColumnAttribute("idCustomizedResult", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// Nullable&lt;bool&gt; lets each flag be unset as well as true or false.
        /// </summary>
        [ColumnAttribute("custResultUseDefault")]
        public abstract Nullable<bool> CustResultUseDefault { get; set; }

        [ColumnAttribute("custResultIsPrirenor")]
        public abstract Nullable<bool> CustResultIsPrirenor { get; set; }

        [ColumnAttribute("guidCustomizedResult", CanBeNull = false), TypeColumnAttribute("Guid")]
        public abstract Guid GuidCustomizedResult { get; set; }

        [ColumnAttribute("dplyCustomizedResult", CanBeNull=false)]
        public abstract int DplyCustomizedResult { get; set; }

        [CompositionSingleRelationOwnerAttribute(true, "idCustomizedResult")]
        public abstract Application ApplicationOwner { get; set; }

        [CompositionMultipleRelationPartsAttribute(true, "idCustomizedResult")]
        public abstract List<CustomizedResultColumn> CustomizedResultColumnList { get; set; }

        [CompositionSingleRelationOwnerAttribute(true, "idCustomizedResult")]
        public abstract WorkflowClass WorkflowClassOwner { get; set; }

        /// <summary>
        /// Same WorkflowClass type as WorkflowClassOwner but keyed on a different column, so the
        /// two owner links are told apart by column name.
        /// </summary>
        [CompositionSingleRelationOwnerAttribute(true, "idSubProcessCustomizedResult")]
        public abstract WorkflowClass SubWorkflowClassOwner { get; set; }
    }
}
