using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// ProductionBaselineData entity
	/// </summary>
	[Table("BADplProdBaselineData", TableContentType.Data)]
	public abstract class ProductionBaselineData
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProdBaselineData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id ProductionBaseline
		/// </summary>
		/// <value>The Id ProductionBaseline.</value>
        [Column("idProdBaseline", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract ProductionBaseline ProductionBaseline { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("pbContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
