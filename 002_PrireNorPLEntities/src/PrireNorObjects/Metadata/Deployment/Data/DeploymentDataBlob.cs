using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// DeploymentDataBlob entity
	/// </summary>
	[Table("BADplyDataBlobs", TableContentType.Data)]
	public abstract class DeploymentDataBlob
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDplyDataBlob", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("bContents", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
