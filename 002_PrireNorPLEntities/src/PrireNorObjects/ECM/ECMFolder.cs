/*
 * Maps an ECM folder in the BAECMFolder table. A folder is a part owned by an ECMRepository and in
 * turn owns ECMFolderParameterValue parts, which point back through their idBAECMFolder column.
 * Properties here use names such as Guid and DeploymentState, while the columns keep their
 * prefixed names.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
	[TableAttribute("BAECMFolder", TableContentType.Metadata)]
    public abstract class ECMFolder 
	{
		#region Attributes

		[ColumnAttribute("idBAECMFolder", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id {get; set;}

		[ColumnAttribute("idBAECMRepository", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract ECMRepository BAECMRepository {get; set;}

		[ColumnAttribute("folderName", CanBeNull = false)]
		[TypeColumnAttribute("Name")]
		public abstract string Name {get; set;}

		[ColumnAttribute("folderDisplayName")]
		public abstract string FolderDisplayName {get; set;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidBAECMFolder", CanBeNull = false)]
		public abstract Guid Guid {get; set;}
		
		[ColumnAttribute("dplyBAECMFolder", CanBeNull = false)]
		public abstract int DeploymentState {get; set;}

		/// <summary>
		/// Matches the owner-marked BAECMFolder property on ECMFolderParameterValue.
		/// </summary>
		[CompositionMultipleRelationPartsAttribute(true, "idBAECMFolder")]
		public abstract List<ECMFolderParameterValue> ECMFolderParameterValueList {get; set;}
		#endregion
	}
}
