/*
 * Maps the Bamessagedefinition metadata table onto abstract properties. Id, Name and
 * GuidMessageDefinition are tagged by TypeColumn, and the XSD data definition is held as a wrapped
 * lob.
 */
using System;
using System.Xml.Serialization;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    [Table("Bamessagedefinition", TableContentType.Metadata)]
	public abstract class MessageDefinition
	{
        #region Columns Mapping

        [Column("idMessageDef", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Marked CompositionMultipleRelationOwner, and unlike most columns here it may be null.
        /// </summary>
        [Column("idCorrelationKey")]
        [CompositionMultipleRelationOwner(true)]
        public abstract CorrelationKey CorrelationKey { get; set; }

        [Column("name", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// DisplayName is required, while Description may be null.
        /// </summary>
        [Column("displayName", CanBeNull = false)]
        public abstract string DisplayName { get; set; }

        [Column("description")]
        public abstract string Description { get; set; }

        /// <summary>
        /// Exposed only through a getter returning MessageXSDDefinitionVOWrapper, so callers work
        /// on the wrapper instead of assigning the column.
        /// </summary>
        [Column("xsdDataDefinition")]
        public abstract MessageXSDDefinitionVOWrapper XsdDataDefinition { get; }
        
        [TypeColumn("Guid")]
        [Column("guidMessageDefinition", CanBeNull=false)]
        public abstract Guid GuidMessageDefinition { get; set; }

        [Column("dplyMessageDefinition", CanBeNull=false)]
        public abstract int DplyMessageDefinition { get; set; }

        #endregion
	}
}
