/*
 * Declares, through abstract properties only, the shape of a correlation key row in the
 * Bacorrelationkey metadata table. It holds an id, a name, a Guid and a dply value. It also owns
 * two lists, correlation properties and message definitions, each linked back through the
 * idCorrelationKey column.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes {
    [TableAttribute("Bacorrelationkey", TableContentType.Metadata)]
    public abstract class CorrelationKey {
        /// <summary>
        /// Of the mapped columns here, name is the only one declared without CanBeNull = false.
        /// </summary>
        [ColumnAttribute("idCorrelationKey", CanBeNull = false), TypeColumnAttribute("Id")]
        public abstract int idCorrelationKey { get; set; }

        [ColumnAttribute("name")]
        public abstract string name { get; set; }
	
        [ColumnAttribute("guidCorrelationKey", CanBeNull = false), TypeColumnAttribute("Guid")]
        public abstract Guid guidCorrelationKey { get; set; }
	
        [ColumnAttribute("dplyCorrelationKey", CanBeNull = false)]
        public abstract int dplyCorrelationKey { get; set; }

        /// <summary>
        /// Collections
        /// </summary>
        [CompositionMultipleRelationPartsAttribute(true, "idCorrelationKey")]
        public abstract List<CorrelationProperty> CorrelationPropertyList { get; set; }

        /// <summary>
        /// Collections
        /// </summary>
        [CompositionMultipleRelationPartsAttribute(true, "idCorrelationKey")]
        public abstract List<MessageDefinition> MessageDefinitionList { get; set; }
	
    }
}
