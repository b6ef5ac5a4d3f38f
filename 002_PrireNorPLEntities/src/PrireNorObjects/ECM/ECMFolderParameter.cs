/*
 * Maps a folder parameter definition in the BAECMFolderParameter table: a named parameter with an
 * optional default value and a required flag. It holds no relations, and ECMFolderParameterValue
 * rows reference it.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
	[TableAttribute("BAECMFolderParameter", TableContentType.Metadata)]
	public abstract class ECMFolderParameter
	{
		#region Attributes

		/// <summary>
		/// The key column is idBAFolderParameter, the same name ECMFolderParameterValue uses for
		/// its reference to this class.
		/// </summary>
		[ColumnAttribute("idBAFolderParameter", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id {get; set;}

		[TypeColumnAttribute("Name")]
		[ColumnAttribute("paramName", CanBeNull = false)]
		public abstract string Name {get; set;}

		[ColumnAttribute("defaultValue")]
		public abstract string DefaultValue {get; set;}

		[ColumnAttribute("paramRequired", CanBeNull = false)]
		public abstract bool ParamRequired {get; set;}

		[ColumnAttribute("guidEcmFolderParameter", CanBeNull = false)]
		[TypeColumnAttribute("Guid")]
		public abstract Guid guidEcmFolderParameter {get; set;}

		[ColumnAttribute("dplyEcmFolderParameter", CanBeNull = false)]
		public abstract int dplyEcmFolderParameter {get; set;}

		#endregion
	}
}
