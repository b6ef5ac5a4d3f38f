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
    [TableAttribute("Transition", TableContentType.Data)]
    public abstract class Transition
    {
        #region Properties
        /// <summary>
        /// Key of [Transition] table. 
        /// </summary>
        [TypeColumn("Id")]
		[ColumnAttribute("idTransition", CanBeNull = false)]
        public abstract int Id
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trName]. 
        /// </summary>
        [ColumnAttribute("trName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trDisplayName]. 
        /// </summary>
        [ColumnAttribute("trDisplayName")]
        public abstract string DisplayName
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trDescription]. 
        /// </summary>
        [ColumnAttribute("trDescription")]
        public abstract string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idTaskFrom]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskFrom")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task TaskFrom
        {
			// Both ends of the transition are nullable references, so a row can be stored without
			// a source or a target task.
			get;
			set;
        }
        /// <summary>
        /// Reference's [idTaskTo]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idTaskTo")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Task TaskTo
        {
			get;
			set;
        }
        /// <summary>
        /// Reference's [idWorkflow]. 
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [ColumnAttribute("idWorkflow")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.Workflow Workflow
        {
			// Owning side, yet unlike Task.Workflow the idWorkflow column here carries no non-null
			// flag.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [guidTransition]. 
        /// </summary>
        [TypeColumn("Guid")]
        [ColumnAttribute("guidTransition", CanBeNull = false)]
        public abstract Guid Guid
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramXPos]. 
        /// </summary>
        [ColumnAttribute("DiagramXPos")]
        public abstract int? X
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramYPos]. 
        /// </summary>
        [ColumnAttribute("DiagramYPos")]
        public abstract int? Y
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramWidth]. 
        /// </summary>
        [ColumnAttribute("DiagramWidth")]
        public abstract int? Width
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [DiagramHeight]. 
        /// </summary>
        [ColumnAttribute("DiagramHeight")]
        public abstract int? Height
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trDefaultOption]. 
        /// </summary>
        [ColumnAttribute("trDefaultOption")]
        public abstract int? IsDefault
        {
            // Despite the Is prefix this is a nullable integer, not a bool, so callers must
            // compare it as a number.
            get;
            set;
        }

        /// <summary>
        /// Reference relation with table [TransitionType]. 
        /// </summary>
        [ColumnAttribute("idTransitionType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Constant.TransitionType TransitionType
        {
			// Non-null reference, so every transition needs a TransitionType before it can be
			// stored.
			get;
			set;
        }
        /// <summary>
        /// Attribute's [dplyTransition]. 
        /// </summary>
        [ColumnAttribute("dplyTransition", CanBeNull = false)]
        public abstract int DeploymentState
        {
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trStartPort]. 
        /// </summary>
        [ColumnAttribute("trStartPort")]
        public abstract Int32? StartPort
        {
            // Diagram connection ports; both are nullable and stored independently of each other.
            get;
            set;
        }
        /// <summary>
        /// Attribute's [trEndPort]. 
        /// </summary>
        [ColumnAttribute("trEndPort")]
        public abstract Int32? EndPort
        {
            get;
            set;
        }
        /// <summary>
        /// Reference's [idErrorCode]. 
        /// </summary>
        [ReferenceRelationUsed(true)]
        [ColumnAttribute("idErrorCode")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Processes.ErrorCode ErrorCode
        {
			get;
			set;
        }

		/// <summary>
        /// Reference's relation [idMessageTaskDef]. 
		/// It maps the relation Single.
        /// </summary>
        [CompositionSingleRelationPart(true)]
        [ColumnAttribute("idMessageTaskDef")]
        public abstract MessageTaskDef idMessageTaskDef
        {
			// The property name matches the column name idMessageTaskDef; renaming it changes the
			// member name that callers use.
			get;
			set;
        }


		/// <summary>
        /// Reference's relation [TransitionConditionList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTransition")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.TransitionCondition> TransitionConditionList
		{
			// Owned conditions joined on idTransition, which is this table's key column.
			get;
			set;
		}
		
		/// <summary>
        /// Reference's relation [TransitionPointList]. 
		/// It maps the relation MultipleParts.
        /// </summary>
		[CompositionMultipleRelationParts(true, "idTransition")]
		public abstract System.Collections.Generic.List<PrireNor.PL.Entities.PrireNorObjects.Processes.TransitionPoint> TransitionPointList
		{
			// Owned diagram points joined on idTransition, mapped the same way as the condition
			// list.
			get;
			set;
		}

		#endregion
    }
}
