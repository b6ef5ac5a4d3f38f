/*
 * Maps rows of table BAWfClassQueryForm to an abstract entity that links a WorkflowClass to a
 * QueryForm, with an integer id, a Guid and an integer dply column, all declared non-nullable.
 * Every property is abstract, so a derived type has to supply the storage.
 */
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Exceptions;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Security;
using System;
using PrireNor.PL.Entities.PrireNorObjects.Security.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
    /// <summary>
    /// Defines the properties of a WfClassQueryForm table.
    /// </summary>	
    [Table("BAWfClassQueryForm", TableContentType.Data)]
    public abstract class WfClassQueryForm
    {

        [TypeColumn("Id")]
        [Column("idBAWfClassQueryForm", CanBeNull = false)]
        public abstract int idBAWfClassQueryForm
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as the WorkflowClass entity although its column holds the idWfClass key; the
        /// attribute marks this side as the owner of a multiple composition relation.
        /// </summary>
        [Column("idWfClass", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract WorkflowClass idWfClass
        {
            get;
            set;
        }

        /// <summary>
        /// Also typed as an entity rather than a key; this relation is marked as a reference, not a
        /// composition.
        /// </summary>
        [Column("idQueryForm", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract QueryForm idQueryForm
        {
            get;
            set;
        }

        [TypeColumn("Guid")]
        [Column("guidBAWfClassQueryForm", CanBeNull = false)]
        public abstract System.Guid guidBAWfClassQueryForm
        {
            get;
            set;
        }
        
        [Column("dplyBAWfClassQueryForm", CanBeNull = false)]
        public abstract int dplyBAWfClassQueryForm
        {
            get;
            set;
        }
    }
}
