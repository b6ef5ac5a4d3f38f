/*
 * Persisted parameter of an InterfaceInstance, declared as abstract properties tagged with column
 * and relation attributes. It is the part side of the instance's InterfaceParameterList, owns its
 * own EntitySchema and a list of InterfaceError records, and only references its two XSL links.
 * InterfaceParameterEntityXPathManagerVo reads this parameter's InterfaceInstance to find the
 * scopes for its XPath text, so that link decides how the text is parsed.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    [Table("BAInterfaceParams", TableContentType.Undefined)]
    public abstract class InterfaceParameter
    {
        [Column("idInterfaceParams", CanBeNull = false), TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Owner side of the composition; the column name matches the key given in
        /// InterfaceInstance.InterfaceParameterList.
        /// </summary>
        [Column("idInterfaceInstance", CanBeNull = false), CompositionMultipleRelationOwner(true)]
        public abstract InterfaceInstance InterfaceInstance { get; set; }

        [Column("paramName"), TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("ParamType")]
        public abstract string ParameterType { get; set; }

        [Column("entityOutputXPath")]
        public abstract InterfaceParamEntityXPathVoWrapper EntityOutputXPath { get; }

        [Column("entityInputXPath")]
        public abstract InterfaceParamEntityXPathVoWrapper EntityInputXPath { get; }

        /// <summary>
        /// Unlike the two XSL links below, the schema is a composition part owned by this
        /// parameter.
        /// </summary>
        [Column("idEntitySchema"), CompositionSingleRelationPart(true)]
        public abstract EntitySchema EntitySchema { get; set; }

        [Column("idEntitySchemaXslOut"), ReferenceRelationUsed(true)]
        public abstract EntitySchemaXSL EntitySchemaXslOut { get; set; }

        [Column("idEntitySchemaXslIn"), ReferenceRelationUsed(true)]
        public abstract EntitySchemaXSL EntitySchemaXslIn { get; set; }

        [Column("BAParamDirection")]
        public abstract int? BAParamDirection { get; set; }

        [Column("defaultValue")]
        public abstract string DefaultValue { get; set; }

        [Column("inputSchema")]
        public abstract byte[] InputSchema { get; set; }

        [Column("guidInterfaceParams", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplyInterfaceParams", CanBeNull = false)]
        public abstract int dplyInterfaceParams { get; set; }

        /// <summary>
        /// Child errors point back through idInterfaceParams, the same column that holds this
        /// record's Id.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idInterfaceParams")]
        public abstract List<InterfaceError> InterfaceErrorList { get; set; }
    }
}
