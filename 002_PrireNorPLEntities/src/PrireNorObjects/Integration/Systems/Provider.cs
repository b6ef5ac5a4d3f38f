using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Environments;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Systems
{
	/// <summary>
	/// Provider entity
	/// </summary>
	[Table("Provider", TableContentType.Metadata)]
	public abstract class Provider
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProvider", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Name
		/// </summary>
		/// <value>The Name.</value>
		[Column("ProviderName", CanBeNull = false), TypeColumn("Name")]
		public abstract string Name { get; set; }

		/// <summary>
		/// Gets or sets the ProviderDisplayName
		/// </summary>
		/// <value>The ProviderDisplayName.</value>
		[Column("ProviderDisplayName", CanBeNull = false)]
		public abstract string ProviderDisplayName { get; set; }

		/// <summary>
		/// Gets or sets the ProviderDescription
		/// </summary>
		/// <value>The ProviderDescription.</value>
		[Column("ProviderDescription")]
		public abstract string ProviderDescription { get; set; }

		/// <summary>
		/// Gets or sets the SrcClass
		/// </summary>
		/// <value>The SrcClass.</value>
		[Column("idSrcClass", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract AssemblyClass SrcClass { get; set; }

		/// <summary>
		/// Gets or sets the SrcAssembly
		/// </summary>
		/// <value>The SrcAssembly.</value>
		[Column("idSrcAssembly", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract Assembly SrcAssembly { get; set; }

		/// <summary>
		/// Gets or sets the SrcSystem
		/// </summary>
		/// <value>The SrcSystem.</value>
		[Column("idSrcSystem", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract PrireNorSystem SrcSystem { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [enable virt].
        /// </summary>
        /// <value><c>true</c> if [enable virt]; otherwise, <c>false</c>.</value>
		[Column("enableVirt", CanBeNull = false)]
		public abstract bool EnableVirt { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [enable rep].
		/// </summary>
		/// <value><c>true</c> if [enable rep]; otherwise, <c>false</c>.</value>
		[Column("enableRep", CanBeNull = false)]
		public abstract bool EnableRep { get; set; }

		/// <summary>
		/// Gets or sets the Guid
		/// </summary>
		/// <value>The Guid.</value>
		[Column("guidProvider", CanBeNull = false),TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }

		/// <summary>
		/// Gets or sets the DeploymentState
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyProvider", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }

		/// <summary>
		/// Gets or sets the ProviderEnvParameterFlagsList
		/// </summary>
		/// <value>The ProviderEnvParameterFlagsList.</value>
		[CompositionMultipleRelationParts(true, "idProvider")]
		public abstract List<ProviderEnvParameterFlags> ProviderEnvParameterFlagsList { get; set; }


		/// <summary>
		/// Gets or sets the ProviderEnvParameterValueList
		/// </summary>
		/// <value>The ProviderEnvParameterValueList.</value>
		[CompositionMultipleRelationParts(true, "idProvider")]
		public abstract List<ProviderEnvParameterValue> ProviderEnvParameterValueList { get; set; }
		#endregion
	}
}
