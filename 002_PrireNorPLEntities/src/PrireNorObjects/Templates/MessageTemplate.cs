using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Templates {
	/// <summary>
	/// Message Template Definition.
	/// </summary>
	[Table("MessageTemplate", TableContentType.Metadata)]
	public abstract class MessageTemplate{

	#region Attributes

		/// <summary>
		/// Type definition of message templates.
		/// </summary>
		[TypeColumn("Id")]	[Column("idMessageTemplate", CanBeNull = false)]
		public abstract int Id{ get; set; }

		/// <summary>
		/// Integer to which indicates if the current template is internal or external to PrireNor
		/// </summary>
		[Column("idTemplateType", CanBeNull = false)]
		public abstract int TemplateType { get; set; }

		/// <summary>
		/// Subject for the message
		/// </summary>
		[Column("templateSubject"), Wrapper]
		public abstract string TemplateSubject { get; set; }

		/// <summary>
		/// Guid of the current object.
		/// </summary>
		[TypeColumn("Guid")]	[Column("guidMessageTemplate", CanBeNull = false)]
		public abstract Guid Guid{ get; set; }

		/// <summary>
		/// Name of the Message Template.
		/// </summary>
		[TypeColumn("Name")]	[Column("msgTmpName")]
		public abstract string Name{ get; set; }

		/// <summary>
		/// Display Name of the Message Template.
		/// </summary>
		[Column("msgTmpDisplayName")]
		public abstract string DisplayName { get; set; }
		

		/// <summary>
		/// Context entity of the template, stored by id in idContextEnt. The column may be null,
		/// and the relation only references the entity, so the entity is neither owned by nor
		/// deleted with the template.
		/// </summary>
		[Column("idContextEnt"), ReferenceRelationUsed(true)]
		public abstract Entity ContextEnt { get; set; }

		/// <summary>
		/// Message Template Deployment Status.
		/// </summary>
		[Column("dplyMessageTemplate", CanBeNull = false)]
		public abstract int DeploymentState{ get; set; }

		/// <summary>
		/// Binding this template belongs to, stored in idMessageTemplateBinding and nullable. It is
		/// a plain reference, while conditions link to the binding through a composition of their
		/// own.
		/// </summary>
		[Column("idMessageTemplateBinding"), ReferenceRelationUsed(true)]
		public abstract MessageTemplateBinding MessageTemplateBinding { get; set; }

		/// <summary>
		///		Message Template Body.
		/// </summary>
		[Wrapper, Column("templatebody")]
		public abstract string TemplateBody { get; set; }

	#endregion

	#region Dependent Children

		/// <summary>
		/// Owning side of the one-to-one composition with MessageTemplateCondition, joined on the
		/// condition's idMessageTemplate column. The condition is a dependent part of this
		/// template.
		/// </summary>
		[CompositionSingleRelationOwner(true, "idMessageTemplate")]
		public abstract MessageTemplateCondition MessageTemplateConditionOwner { get; set; }

		#endregion
	}
}
