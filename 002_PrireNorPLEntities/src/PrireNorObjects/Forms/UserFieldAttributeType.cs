/*
 * Maps the UserFieldAttributeType table; each row ties one attribute type number to its owning
 * UserField through the non-null idUserField column.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for UserFieldAttributeType table
	/// </summary>
	[Table("UserFieldAttributeType", TableContentType.Data)]
	public abstract class UserFieldAttributeType
	{		
	
		#region Atributtes	

		[Column("idUserFieldAttributeType", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		[Column("idUserField", CanBeNull=false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract UserField UserField
		{
			get;
			set;
		}
		
		/// <summary>
		/// Stored as a plain non-null int in idAttributeType rather than as a reference, so this
		/// class does not check it against another table.
		/// </summary>
		[Column("idAttributeType", CanBeNull=false)]
		
		public abstract int Type
		{
			get;
			set;
		}
		
		[Column("guidUserFieldAttributeType", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyUserFieldAttributeType", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
