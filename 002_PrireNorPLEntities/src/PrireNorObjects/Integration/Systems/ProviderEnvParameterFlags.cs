using System;
using PrireNor.PL.Entities.PrireNorObjects.Environments;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Systems
{
	/// <summary>
	/// ProviderEnvParameterFlags entity
	/// </summary>
	[Table("BAEnvParamProviderFlags", TableContentType.Metadata)]
	public abstract class ProviderEnvParameterFlags
	{
		#region Properties

		/// <summary>
		/// Gets or sets the id
		/// </summary>
		/// <value>The id.</value>
		[Column("idEnvParamProviderFlags", CanBeNull = false), TypeColumn("Id")]
		public abstract int idEnvParamProviderFlags { get; set; }

		/// <summary>
		/// Gets or sets the idProvider
		/// </summary>
		/// <value>The idProvider.</value>
		[Column("idProvider", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Systems.Provider idProvider { get; set; }

		/// <summary>
		/// Gets or sets the idEnvParamProvider
		/// </summary>
		/// <value>The idEnvParamProvider.</value>
		[Column("idEnvParamProvider", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract Systems.ProviderEnvParameter idEnvParamProvider { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [common to all envs].
		/// </summary>
		/// <value><c>true</c> if [common to all envs]; otherwise, <c>false</c>.</value>
		[Column("CommonToAllEnvs", CanBeNull = false)]
		public abstract bool CommonToAllEnvs { get; set; }

		/// <summary>
		/// Gets or sets the guidEnvParamProviderFlags
		/// </summary>
		/// <value>The guidEnvParamProviderFlags.</value>
		[Column("guidEnvParamProviderFlags", CanBeNull = false), TypeColumn("Guid")]
		public abstract Guid guidEnvParamProviderFlags { get; set; }

		/// <summary>
		/// Gets or sets the dplyEnvParamProviderFlags
		/// </summary>
		/// <value>The dplyEnvParamProviderFlags.</value>
		[Column("dplyEnvParamProviderFlags", CanBeNull = false)]
		public abstract int dplyEnvParamProviderFlags { get; set; }

		#endregion
	}
}
