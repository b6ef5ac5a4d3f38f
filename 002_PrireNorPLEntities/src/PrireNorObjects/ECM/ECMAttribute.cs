/*
 * Maps the BAECMAttrib metadata table, which attaches ECM settings to an entity attribute. The row
 * is a part owned by that attribute through idAttrib and references an ECMFolder through
 * idBAECMFolder. Both links are required.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

using AttributeObject = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;



namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
	[TableAttribute("BAECMAttrib", TableContentType.Metadata)]
	public abstract class ECMAttribute
	{
		#region Attributes

		[ColumnAttribute("idBAECMAttrib", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id {get; set;}

		[ColumnAttribute("idAttrib", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract AttributeObject Attrib {get; set;}

		[ColumnAttribute("idBAECMFolder", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract ECMFolder ECMFolder {get; set;}

		/// <summary>
		/// ECMType is required, while its display name may be left null.
		/// </summary>
		[ColumnAttribute("ECMType", CanBeNull = false)]
		public abstract string ECMType {get; set;}

		[ColumnAttribute("ECMTypeDisplayName")]
		public abstract string ECMTypeDisplayName {get; set;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidBAECMAttrib", CanBeNull = false)]
		public abstract Guid guidBAECMAttrib { get; set;}
		
		[ColumnAttribute("dplyBAECMAttrib", CanBeNull = false)]
		public abstract int dplyBAECMAttrib {get; set;}

		#endregion
	}
}
