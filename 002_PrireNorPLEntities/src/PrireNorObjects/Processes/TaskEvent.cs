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
    [TableAttribute("TaskEvent", TableContentType.Data)]
    public abstract class TaskEvent
    {
        #region Properties
        /// <summary>
        /// Key of [TaskEvent] table. 
        /// </summary>
        [TypeColumn("Id")]
		[ColumnAttribute("idTaskEvent", CanBeNull = false)]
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
			// Owning side joined on idTask; it matches Task.TaskEventList and is non-null, so an
			// event cannot exist without its task.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idRule]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idRule")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Rules.Rule Rule
        {
			// Nullable here, unlike TaskPrecondition.Rule, so an event may have no rule at all.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [tskEvTime]. 
        /// </summary>
        [ColumnAttribute("tskEvTime")]
        public abstract int? Time
        {
            get;
            set;
        }

        /// <summary>
        /// Reference relation with table [TaskEventType]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskEventType")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Constant.TaskEventType TaskEventType
        {
			get;
			set;
        }
        /// <summary>
        /// Attribute's [tskEvOrder]. 
        /// </summary>
        [ColumnAttribute("tskEvOrder", CanBeNull = false)]
        public abstract int Order
        {
            // Non-null integer that sets the sequence of a task's events; the list on Task does
            // not carry this order.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [guidTaskEvent]. 
        /// </summary>
        [ColumnAttribute("guidTaskEvent", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [idBAPolicy]. 
        /// </summary>
        [ColumnAttribute("idBAPolicy")]
        public abstract Guid? Policy
        {
            // Policy and PolicyVersion are separate nullable Guids with no link between them in
            // this mapping.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [idBAPolicyVersion]. 
        /// </summary>
        [ColumnAttribute("idBAPolicyVersion")]
        public abstract Guid? PolicyVersion
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [dplyTaskEvent]. 
        /// </summary>
        [ColumnAttribute("dplyTaskEvent", CanBeNull = false)]
        public abstract int DeploymentState
        {
            get;
            set;
        }

		/// <summary>
        /// Reference's relation [idInterfaceInstance]. 
		/// It maps the relation Single.
        /// </summary>
        [CompositionSingleRelationPart(true)]
        [ColumnAttribute("idInterfaceInstance")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.InterfaceInstance InterfaceInstance
        {
			// Composition part, so the interface instance is owned by this event rather than
			// shared with others.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idBizLetterBinding]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idBizLetterBinding")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Templates.LetterBinding LetterBinding
        {
			get;
			set;
        }

		/// <summary>
        /// Reference's relation [idMessageTemplateBinding]. 
		/// It maps the relation Single.
        /// </summary>
        [CompositionSingleRelationPart(true)]
        [ColumnAttribute("idMessageTemplateBinding")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Templates.MessageTemplateBinding MessageTemplateBinding
        {
			// Owned the same way as InterfaceInstance, whereas LetterBinding above is only
			// referenced.
			get;
			set;
        }

        /// <summary>
        /// Attribute's [tskEvEnabled]. 
        /// </summary>
        [ColumnAttribute("tskEvEnabled", CanBeNull = false)]
        public abstract bool Enabled
        {
            get;
            set;
        }

		#endregion
    }
}
