using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Templates
{
	/// <summary>
	/// Message Template Binding Definition.
	/// </summary>
	[Table("MessageTemplateBinding", TableContentType.Metadata)]
	public abstract class MessageTemplateBinding{

	#region Attributes

		/// <summary>
		/// Type definition of message template bindings.
		/// </summary>
		[Column("idMessageTemplateBinding", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id{ get; set; }

		/// <summary>
		/// Message Template Binding Name.
		/// </summary>
		[TypeColumn("Name")]	[Column("blbName", CanBeNull = false)]
		public abstract string Name{ get; set; }

		/// <summary>
		///		DisplayName of the Message Temaplate binding.
		/// </summary>
		[Column("blbDisplayName"), Wrapper]
		public abstract string DisplayName { get; set; }

		/// <summary>
		///		Description for the Message Template binding.
		/// </summary>
		[Column("blbDescription")]
		public abstract string Description { get; set; }

		/// <summary>
		///		XPath to the source definition for generating this binding.
		/// </summary>
		[Wrapper, Column("blbXPath", CanBeNull = false)]
		public abstract string XPath { get; set; }

		/// <summary>
		/// Workflow reference.
		/// </summary>
		[Column("idWorkflow", CanBeNull = false),CompositionMultipleRelationOwner(true)]
		public abstract Workflow Workflow { get; set; }

		/// <summary>
		/// Message Template Binding Guid.
		/// </summary>
		[TypeColumn("Guid")]	[Column("guidMessageTemplateBinding", CanBeNull = false)]
		public abstract Guid Guid{ get; set; }

		/// <summary>
		/// Message Template Binding Deployment Status.
		/// </summary>
		[Column("dplyMessageTemplateBinding", CanBeNull = false)]
		public abstract int DeploymentState{ get; set; }

		/// <summary>
		///		XPath to the cc information for generating the message
		/// </summary>
		[Wrapper, Column("blbCCXPath")]
		public abstract string CCXPath { get; set; }

		/// <summary>
		///		XPath to the bcc information for generating the message
		/// </summary>
		[Wrapper, Column("blbBCCXPath")]
		public abstract string BCCXPath{ get; set; }

		/// <summary>
		///		Indicates if a copy of the case
		/// </summary>
		[Column("sendCopyToCurAssignee")]
		public abstract bool? SendCopyToCurAssignee { get; set; }

		/// <summary>
		///		Indicates if the execution mode of the process is fact mode.
		/// </summary>
		[Column("factMode")]
		public abstract bool? FactMode { get; set; }

		/// <summary>
		///		Indicates the entity related to the fact mode.
		/// </summary>
		[Column("idFactEntity"), ReferenceRelationUsed(true)]
		public abstract Entity FactEntity { get; set; }
	#endregion

		#region Dependent Children
			/// <summary>
			/// Conditions owned by this binding, loaded by matching their idMessageTemplateBinding
			/// column to this binding's id. Each condition also points at a single MessageTemplate,
			/// so a condition ties one template to one binding.
			/// </summary>
			[CompositionMultipleRelationParts(true, "idMessageTemplateBinding")]
			public abstract List<MessageTemplateCondition> MessageTemplateConditionList { get; set; }

		#endregion
	}
}
