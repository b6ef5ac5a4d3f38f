using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Templates {
	/// <summary>
	/// Message Template Condition Definition.
	/// </summary>
	[Table("MessageTemplateCondition", TableContentType.Metadata)]
	public abstract class MessageTemplateCondition {
		#region Attributes

		/// <summary>
		/// Type definition of message templates.
		/// </summary>
		[Column("idMessageTemplateCondition", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Rule reference.
		/// </summary>
		[Column("idRule"), ReferenceRelationUsed(true)]
		public abstract Rule Rule { get; set; }

		/// <summary>
		/// Message Template reference.
		/// </summary>
		[CompositionSingleRelationPart(true),Column("idMessageTemplate", CanBeNull = false)]
		public abstract MessageTemplate MessageTemplate { get; set; }

		/// <summary>
		/// Message Template Binding reference.
		/// </summary>
		[CompositionMultipleRelationOwner(true),Column("idMessageTemplateBinding", CanBeNull = false)]
		public abstract MessageTemplateBinding MessageTemplateBinding { get; set; }

		/// <summary>
		/// Message Template Condition Guid.
		/// </summary>
		[TypeColumn("Guid")]	[Column("guidMessageTemplateCondition", CanBeNull = false)]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Message Template Condition Deployment Status.
		/// </summary>
		[Column("dplyMessageTemplateCondition", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }

		#endregion
	}
}
