/*
 * Maps the UserFieldParameters table, whose name is plural while the class name is singular; each
 * row is a named parameter owned by a UserField through idUserField.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
	/// <summary>
	/// Entity definition for UserFieldParameters table
	/// </summary>
	[Table("UserFieldParameters", TableContentType.Data)]
	public abstract class UserFieldParameter
	{		
	
		#region Atributtes	

		[Column("idUserFieldParameters", CanBeNull=false)]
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
		/// Non-null, unlike UserField.Name, so each parameter must carry a name.
		/// </summary>
		[Column("userFieldParamName", CanBeNull=false)]
		[TypeColumn("Name")]
		public abstract string Name
		{
			get;
			set;
		}
		
		[Column("guidUserFieldParameters", CanBeNull=false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid
		{
			get;
			set;
		}
		
		[Column("dplyUserFieldParameters", CanBeNull=false)]
		public abstract int DeploymentState
		{
			get;
			set;
		}

		#endregion

	}

}
