/*
 * Describes one configured interface instance as a persisted record. Every member is an abstract
 * property tagged with a column name, and relation attributes mark three kinds of link: properties
 * that point at other records (reference), child records this one owns (composition parts), and
 * records that can own this one. The class holds no state or logic of its own. Callers only get
 * and set values, and the attributes carry the mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Binds the class to the BAInterfaceInstance table, with its content type left Undefined.
    /// </summary>
    [Table("BAInterfaceInstance", TableContentType.Undefined)]
    public abstract class InterfaceInstance
    {
        /// <summary>
        /// Id is the key that child InterfaceParameter rows point back to through the
        /// idInterfaceInstance column named on InterfaceParameterList.
        /// </summary>
        [Column("idInterfaceInstance", CanBeNull = false), TypeColumn("Id")]
        public abstract int Id { get; set; }

        [Column("intInstName", CanBeNull = false), TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("intInstDisplayName", CanBeNull = false)]
        public abstract string DisplayName { get; set; }

        /// <summary>
        /// Interface is required (CanBeNull = false), while the schema and XSL links below may be
        /// null; all of them are marked as references rather than owned parts.
        /// </summary>
        [Column("idInterface", CanBeNull = false), ReferenceRelationUsed(true)]
        public abstract Interface Interface { get; set; }

        [Column("idEntitySchemaOutput"), ReferenceRelationUsed(true)]
        public abstract EntitySchema EntitySchemaOutput { get; set; }

        [Column("idEntitySchemaXslOutput"), ReferenceRelationUsed(true)]
        public abstract EntitySchemaXSL EntitySchemaXslOutput { get; set; }

        [Column("idEntitySchemaXslInput"), ReferenceRelationUsed(true)]
        public abstract EntitySchemaXSL EntitySchemaXslInput { get; set; }

        /// <summary>
        /// The XPath wrapper properties have only getters, so the wrapper object is exposed but
        /// cannot be replaced through the property.
        /// </summary>
        [Column("intInstOutputXPath")]
        public abstract InterfaceInstanceEntityXPathVoWrapper OutputXPath { get; }

        [Column("intInstInputXPath")]
        public abstract InterfaceInstanceEntityXPathVoWrapper InputXPath { get; }

        [Column("intInstSaveResponse", CanBeNull = false)]
        public abstract bool SaveResponse { get; set; }

        [Column("intInstErrorSchema")]
        public abstract Byte[] ErrorSchema { get; set; }

        [Column("intInstErrorName")]
        public abstract string ErrorName { get; set; }

        [Column("intInstErrorXPath")]
        public abstract string ErrorXPath { get; set; }

        /// <summary>
        /// Marked as a reference relation, unlike the composition members at the end of the class.
        /// </summary>
        [Column("idRuleToManageError"), ReferenceRelationUsed(true)]
        public abstract Rules.Rule RuleToManageError { get; set; }

        /// <summary>
        /// Guid is non-nullable and is marked as the Guid type column, separate from the integer
        /// Id.
        /// </summary>
        [Column("guidBAInterfaceInstance", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplyBAInterfaceInstance", CanBeNull = false)]
        public abstract int dplyBAInterfaceInstance { get; set; }

        [Column("intInstResponseSchema")]
        public abstract Byte[] ResponseSchema { get; set; }

        [Column("intInstErrorXPathToCheck")]
        public abstract string ErrorXPathToCheck { get; set; }

        [Column("intInstErrorXPathOp")]
        public abstract int? ErrorXPathOp { get; set; }

        [Column("intInstErroValueToCheck")]
        public abstract string ErrorValueToCheck { get; set; }

        [Column("BAAction")]
        public abstract int? BAAction { get; set; }

        [Column("idTransition"), ReferenceRelationUsed(true)]
        public abstract Transition Transition { get; set; }

        [Column("idTask"), ReferenceRelationUsed(true)]
        public abstract Task Task { get; set; }

        /// <summary>
        /// Output mapping must be a ToPrireNor document, otherwise deserialization adds an error
        /// and the wrapper holds no value object.
        /// </summary>
        [Column("OutputMapping")]
        public abstract InterfaceInstanceOutputMappingVoWrapper OutputMapping { get; }

        /// <summary>
        /// Input mapping must be a FromPrireNor document; the same input mapping type is also used
        /// for QueryParamsMapping.
        /// </summary>
        [Column("InputMapping")]
        public abstract InterfaceInstanceInputMappingVoWrapper InputMapping { get; }

        [Column("WSDL")]
        public abstract Byte[] WSDL { get; set; }

        [Column("RESTServiceURL")]
        public abstract string RESTServiceURL { get; set; }

        [Column("QueryParamsMapping")]
        public abstract InterfaceInstanceInputMappingVoWrapper QueryParamsMapping { get; }

        [Column("OutputCustomTable")]
        public abstract byte[] OutputCustomTable { get; set; }

        [Column("InputCustomTable")]
        public abstract byte[] InputCustomTable { get; set; }

        /// <summary>
        /// Composition parts keyed by idInterfaceInstance; each InterfaceParameter in the list
        /// holds this instance in its InterfaceInstance property, which is marked as the owner side
        /// on the same column.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idInterfaceInstance")]
        public abstract List<InterfaceParameter> InterfaceParameterList { get; set; }

        /// <summary>
        /// Owner links: this record can be a part of a Render, through idButtonInterface, or of a
        /// TaskEvent, through idInterfaceInstance.
        /// </summary>
        [CompositionSingleRelationOwner(true, "idButtonInterface")]
        public abstract Forms.Render RenderOwner { get; set; }

        [CompositionSingleRelationOwner(true, "idInterfaceInstance")]
        public abstract Processes.TaskEvent TaskEventOwner { get; set; }

    }
}
