using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using Processes = PrireNor.PL.Entities.PrireNorObjects.Processes;
using Constant = PrireNor.PL.Entities.PrireNorObjects.Processes.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// This is document generated file. Please, don't modifie this file manually.
    /// This style of code represent a way to organize physical model.
    /// In order to do this you can use another partial class cs's file versus manual code.
    /// Templates and INamingConvetion allow to change names's rule versus file phisical structure.
    /// </summary>
    [TableAttribute("SubProcMapping", TableContentType.Data)]
    public abstract class SubProcessMapping
    {
        #region Properties
        /// <summary>
        /// Key of [SubProcMapping] table. 
        /// </summary>
        [ColumnAttribute("idSubProcMapping", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id
        {
            // The persistence layer supplies the implementation; this value is the row key and
            // matches the idSubProcMapping column that is declared non-null.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [direction]. 
        /// </summary>
        [ColumnAttribute("direction", CanBeNull = false)]
        public abstract int Direction
        {
            // Stored as a plain integer with no constraint here, so any range check must happen in
            // the code that sets it.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [source]. 
        /// </summary>
        [ColumnAttribute("source", CanBeNull = false)]
        public abstract string Source
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [target]. 
        /// </summary>
        [ColumnAttribute("target", CanBeNull = false)]
        public abstract string Target
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idTask]. 
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [ColumnAttribute("idTask", CanBeNull = false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task Task
        {
			// This reference is the owning side: the mapping row belongs to a Task through idTask,
			// and Task.SubProcessMappingList is the matching parts collection keyed by the same
			// column.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [guidSubprocMapping]. 
        /// </summary>
        [TypeColumn("Guid")]
        [ColumnAttribute("guidSubprocMapping", CanBeNull = false)]
        public abstract Guid Guid
        {
            // Marked as the Guid type column, so it is the identity kept apart from the integer
            // key.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [dplySubprocMapping]. 
        /// </summary>
        [ColumnAttribute("dplySubprocMapping", CanBeNull = false)]
        public abstract int DeploymentState
        {
            // Non-null integer held separately on each entity of this model, so every row carries
            // its own deployment state.
            get;
            set;
        }
        #endregion
    }
}
