using System;
using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Systems
{
	/// <summary>
	/// Environment parameter for each provider
	/// </summary>
	[Table("BAEnvParamProvider", TableContentType.Metadata)]
	public abstract class ProviderEnvParameter
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id of the parameter 
		/// </summary>
		[Column("idEnvParamProvider", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idEnvParamProvider { get; set; }

		/// <summary>
		/// Gets or sets paramName
		/// </summary>
		/// <value>The paramName.</value>
		[Column("paramName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string paramName { get; set; }

		/// <summary>
		/// Gets or sets paramDefaultValue
		/// </summary>
		/// <value>The paramDefaultValue.</value>
		[Column("paramDefaultValue")]
		public abstract string paramDefaultValue { get; set; }

		/// <summary>
		/// Gets or sets CommonToAllEnvsDefault
		/// </summary>
		/// <value>The CommonToAllEnvsDefault.</value>
		[Column("CommonToAllEnvsDefault", CanBeNull = false)]
		public abstract bool CommonToAllEnvsDefault { get; set; }

		/// <summary>
		/// Gets or sets guidEnvParamProvider
		/// </summary>
		/// <value>The guidEnvParamProvider.</value>
		[Column("guidEnvParamProvider", CanBeNull = false)]
        [TypeColumn("Guid")]
		public abstract Guid guidEnvParamProvider { get; set; }

		/// <summary>
		/// Gets or sets dplyEnvParamProvider
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyEnvParamProvider", CanBeNull = false)]
		public abstract int dplyEnvParamProvider { get; set; }

		/// <summary>
		/// Gets or sets paramRequired
		/// </summary>
		/// <value>The paramRequired.</value>
		[Column("paramRequired", CanBeNull = false)]
		public abstract bool paramRequired { get; set; }

		/// <summary>
		/// Gets or sets displayOrder
		/// </summary>
        /// <value>The displayOrder.</value>
		[Column("displayOrder", CanBeNull = false)]
		public abstract int displayOrder { get; set; }

		#endregion
	}
}
