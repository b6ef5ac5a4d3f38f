using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// DeploymentPackageData entity
	/// </summary>
	[Table("BADplyPackageData", TableContentType.Data)]
	public abstract class DeploymentPackageData
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDeploymentPackageData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id DeploymentPackage
		/// </summary>
		/// <value>The Id DeploymentPackage.</value>
        [Column("idDeploymentPackage", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract DeploymentPackage DeploymentPackage { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("dpkContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		/// <summary>
		/// Gets or sets the ContentType
		/// </summary>
		/// <value>The ContentType.</value>
		[Column("contentType", CanBeNull = false)]
		public abstract int ContentType { get; set; }

		#endregion
	}
}
