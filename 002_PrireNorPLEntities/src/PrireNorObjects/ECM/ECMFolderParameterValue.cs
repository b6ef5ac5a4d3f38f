/*
 * Maps the BAECMFolderParameterValue table, which stores the value of one ECMFolderParameter for
 * one ECM folder in one environment. The folder link is the owner side of
 * ECMFolder.ECMFolderParameterValueList. The parameter and environment are required references to
 * separate records.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Environments;


namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
	[TableAttribute("BAECMFolderParameterValue", TableContentType.Metadata)]
	public abstract class ECMFolderParameterValue
	{
		#region Attributes
		
		[TypeColumnAttribute("Id")]
		[ColumnAttribute("idBAECMFolderParameterValue", CanBeNull = false)]
		public abstract int Id { get; set; }

		[ColumnAttribute("idBAECMFolder", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract ECMFolder BAECMFolder { get; set; }

		[ColumnAttribute("idBAFolderParameter", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract ECMFolderParameter BAFolderParameter { get; set; }

		/// <summary>
		/// Qualified as Environments.Environment because the unqualified name would be ambiguous
		/// with System.Environment, since both namespaces are imported.
		/// </summary>
		[ColumnAttribute("idBAEnvironment", CanBeNull = false)]
		[ReferenceRelationUsedAttribute(true)]
		public abstract Environments.Environment BAEnvironment { get; set; }

		/// <summary>
		/// The value itself may be null.
		/// </summary>
		[ColumnAttribute("parameterValue")]
		public abstract string ParameterValue { get; set; }

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidBAECMFolderParameterValue", CanBeNull = false)]
		public abstract Guid Guid { get; set; }

		[ColumnAttribute("dplyBAECMFolderParameterValue", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
		#endregion

	}
}
