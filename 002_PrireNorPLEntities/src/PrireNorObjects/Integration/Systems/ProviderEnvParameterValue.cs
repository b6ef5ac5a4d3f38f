using System;
using PrireNor.PL.Entities.PrireNorObjects.Environments;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Systems
{
	/// <summary>
	/// ProviderEnvParameterValue entity
	/// </summary>
	[Table("BAEnvParamValueProvider", TableContentType.Metadata)]
	public abstract class ProviderEnvParameterValue
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idEnvParamValueProvider", CanBeNull = false), TypeColumn("Id")]
		public abstract int idEnvParamValueProvider { get; set; }

		/// <summary>
		/// Gets or sets the idEnvParamProvider
		/// </summary>
		/// <value>The idEnvParamProvider.</value>
		[Column("idEnvParamProvider", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract Systems.ProviderEnvParameter idEnvParamProvider { get; set; }


		/// <summary>
		/// Gets or sets the Env.
		/// </summary>
		/// <value>The Env.</value>
		[Column("idBAEnvironment", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract Environments.Environment idBAEnvironment {get;set;}


		/// <summary>
		/// Gets or sets the idProvider
		/// </summary>
		/// <value>The idProvider.</value>
		[Column("idProvider", CanBeNull = false)]
		[CompositionMultipleRelationOwner(true)]
		public abstract Provider idProvider { get; set; }

		/// <summary>
		/// Gets or sets the paramValue
		/// </summary>
		/// <value>The paramValue.</value>
		[Column("paramValue")]
		public abstract string paramValue { get; set; }

		/// <summary>
		/// Gets or sets the guidBAEnvParamValueProvider
		/// </summary>
		/// <value>The guidBAEnvParamValueProvider.</value>
		[Column("guidBAEnvParamValueProvider", CanBeNull = false), TypeColumn("Guid")]
		public abstract Guid guidBAEnvParamValueProvider { get; set; }

		/// <summary>
		/// Gets or sets the dplyBAEnvParamValueProvider
		/// </summary>
		/// <value>The dplyBAEnvParamValueProvider.</value>
		[Column("dplyBAEnvParamValueProvider", CanBeNull = false)]
		public abstract int dplyBAEnvParamValueProvider { get; set; }

		#endregion
	}
}
