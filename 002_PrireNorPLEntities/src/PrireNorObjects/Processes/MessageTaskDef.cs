/*
 * Maps the Bamessagetaskdef metadata table. It links a task message to its MessageDefinition and
 * an optional context Entity. It holds XSD, XSL and two XML mapping lobs through read-only wrapper
 * properties. It ties itself to correlation bindings and to a Task or Transition owner through
 * idMessageTaskDef.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    [Table("Bamessagetaskdef", TableContentType.Metadata)]
	public abstract class MessageTaskDef
	{
        #region Columns Mapping

        [TypeColumn("Id")]
        [Column("idMessageTaskDef", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// GuidMessageTask is distinct from GuidMessageTaskDef below; only the latter is tagged as
        /// the Guid type column.
        /// </summary>
        [Column("guidMessageTask", CanBeNull=false)]
        public abstract Guid GuidMessageTask { get; set; }

        /// <summary>
        /// Nullable, unlike the other two Guid columns.
        /// </summary>
        [Column("guidMessageTaskRelated")]
        public abstract Guid? GuidMessageTaskRelated { get; set; }

        [ReferenceRelationUsed(true)]
        [Column("idMessageDef", CanBeNull = false)]
        public abstract MessageDefinition MessageDef { get; set; }

        [Column("isSignal", CanBeNull=false)]
        public abstract bool IsSignal { get; set; }

        [Column("elementType", CanBeNull=false)]
        public abstract int ElementType { get; set; }

        [Column("xsdDefinition")]
        public abstract XSDTaskDefinitionVOWrapper XsdDefinition { get; }

        [Column("xslDefinition")]
        public abstract XSLDefinitionVOWrapper XslDefinition { get; }

        /// <summary>
        /// XmlMappingData and XmlMappingCK use the same wrapper type on different columns.
        /// </summary>
        [Column("xmlMappingData")]
        public abstract MessageXMLMappingVOWrapper XmlMappingData { get; }

        [Column("xmlMappingCK")]
        public abstract MessageXMLMappingVOWrapper XmlMappingCK { get; }

        [Column("idContextEntity")]
        [ReferenceRelationUsed(true)]
        public abstract Entity ContextEntity { get; set; }

	    [Column("guidMessageTaskDef", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid GuidMessageTaskDef { get; set; }

	    [Column("dplyMessageTaskDef", CanBeNull=false)]
        public abstract int DplyMessageTaskDef { get; set; }

        /// <summary>
        /// Has no Column attribute; the relation is declared through idMessageTaskDef as
        /// composition parts.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idMessageTaskDef")]
        public abstract List<CorrelationPropertyBinding> CorrelationPropertyBindingList { get; set; }

        /// <summary>
        /// TaskOwner and TransitionOwner are both single-relation owners keyed on idMessageTaskDef,
        /// with no Column attribute of their own.
        /// </summary>
        [CompositionSingleRelationOwner(true, "idMessageTaskDef")]
        public abstract Task TaskOwner { get; set; }

        [CompositionSingleRelationOwner(true, "idMessageTaskDef")]
        public abstract Transition TransitionOwner { get; set; }

        #endregion
	}
}
