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
    [TableAttribute("TaskPrecondition", TableContentType.Data)]
    public abstract class TaskPrecondition
    {
        #region Properties
        /// <summary>
        /// Key of [TaskPrecondition] table. 
        /// </summary>
        [ColumnAttribute("idTaskPrecondition", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id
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
			// Owning side joined on idTask and declared non-null; it matches
			// Task.TaskPreconditionList.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idRule]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idRule", CanBeNull = false)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Rule
        {
			// Non-null, unlike TaskEvent.Rule: a precondition is stored only when it carries a
			// rule.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [guidTaskPrecondition]. 
        /// </summary>
        [ColumnAttribute("guidTaskPrecondition", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [dplyTaskPrecondition]. 
        /// </summary>
        [ColumnAttribute("dplyTaskPrecondition", CanBeNull = false)]
        public abstract int DeploymentState
        {
            // Non-null deployment state, kept in line with the other entities of this model.
            get;
            set;
        }
        #endregion
    }
}
