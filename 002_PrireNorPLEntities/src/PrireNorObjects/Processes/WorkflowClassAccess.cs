using System;
using PrireNor.PL.PersistenceEngine.Attributes;

using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
	/// <summary>
	/// Represents the wfClassAccess entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>     
	/// </summary>
	[Table("wfClassAccess", TableContentType.Metadata)]
	public abstract class WorkflowClassAccess  
	{		



		/// <summary>
		/// Gets or sets the idwfClassAccess for this instance.
		/// </summary>
		[TypeColumn("Id")]
		[Column("idwfClassAccess", CanBeNull=false)]
		public abstract int idwfClassAccess {get; set;}

		/// <summary>
		/// Gets or sets the wfClass for this instance.
		/// </summary>
		[Column("idwfClass", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract WorkflowClass WfClass {get; set;}

		/// <summary>
		/// Gets or sets the idRole for this instance.
		/// </summary>
		[Column("idRole")]
		[ReferenceRelationUsed(true)]
		public abstract Role idRole {get; set;}

		/// <summary>
		/// Gets or sets the idSkill for this instance.
		/// </summary>
		[Column("idSkill")]
		[ReferenceRelationUsed(true)]
		public abstract Skill idSkill {get; set;}

		/// <summary>
		/// Gets or sets the idPosition for this instance.
		/// </summary>
		[Column("idPosition")]
		[ReferenceRelationUsed(true)]
		public abstract OrganizationPosition idPosition {get; set;}

		/// <summary>
		/// Gets or sets the idArea for this instance.
		/// </summary>
		[Column("idArea")]
		[ReferenceRelationUsed(true)]
		public abstract Area idArea {get; set;}

		/// <summary>
		/// Gets or sets the idLocation for this instance.
		/// </summary>
		[Column("idLocation")]
		[ReferenceRelationUsed(true)]
		public abstract Location idLocation { get; set; }

		/// <summary>
		/// Gets or sets the idRule for this instance.
		/// </summary>
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract Rule idRule { get; set; }

		/// <summary>
		/// Gets or sets the include for this instance.
		/// </summary>
		[Column("include")]
		public abstract Nullable<bool> include { get; set; }

		/// <summary>
		/// Gets or sets the guidwfClassAccess for this instance.
		/// </summary>
		[Column("guidwfClassAccess", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid guidwfClassAccess {get; set;}

		/// <summary>
		/// Gets or sets the dplywfClassAccess for this instance.
		/// </summary>
		[Column("dplywfClassAccess", CanBeNull=false)]
		public abstract int dplywfClassAccess {get; set;}
	}
}
