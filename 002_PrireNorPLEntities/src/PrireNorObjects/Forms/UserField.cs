/*
 * Maps the UserField table, a field definition owned by a RenderTypeTable. It also owns
 * attribute-type rows and parameter rows. The RenderTypeTableOwner side is keyed on idUserField,
 * the same column RenderTypeTable declares for its part. Both lists name idUserField as the
 * foreign key that UserFieldAttributeType and UserFieldParameter declare with their owner
 * attribute.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{

	/// <summary>
	/// Entity definition for UserField table
	/// </summary>
	[Table("UserField", TableContentType.Data)]
	public abstract class UserField
	{		
	
		#region Atributtes	

		[Column("idUserField", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id
		{
			get;
			set;
		}
		
		/// <summary>
		/// Name, Description and Code are nullable here, unlike the non-null names on RenderGroup,
		/// RenderTab and UserFieldParameter.
		/// </summary>
		[Column("userFieldName")]
		[TypeColumn("Name")]
		public abstract string Name
		{
			get;
			set;
		}
		
		[Column("userFieldDescription")]
		
		public abstract string Description
		{
			get;
			set;
		}
		
		[Column("userFieldCode")]
		
		public abstract string Code
		{
			get;
			set;
		}
		
		[Column("guidUserField", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		/// <summary>
		/// Optional reference to an Entity through idContextEnt; it is a plain reference, not an
		/// owned part.
		/// </summary>
		[Column("idContextEnt")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity ContextEntity
		{
			get;
			set;
		}
		
		[Column("dplyUserField", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

		#region Relationships

		
		/// <summary>
		/// Owner side of the single composition that RenderTypeTable.UserField declares as its
		/// part.
		/// </summary>
		[CompositionSingleRelationOwner(true,"idUserField")]
		public abstract RenderTypeTable RenderTypeTableOwner
		{
			get;
			set;
		}


			
		[CompositionMultipleRelationParts(true,"idUserField")]
		public abstract List<UserFieldAttributeType> UserFieldAttributeTypeList
		{
			get;
			set;
		}


			
		[CompositionMultipleRelationParts(true,"idUserField")]
		public abstract List<UserFieldParameter> UserFieldParameterList
		{
			get;
			set;
		}


		#endregion

	}

}
