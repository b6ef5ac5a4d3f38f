using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// DevelopmentToProductionDeliverData entity
	/// </summary>
	[Table("BADplDevToProdDeliverData", TableContentType.Data)]
	public abstract class DevelopmentToProductionDeliverData
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDevToProdDeliverData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id DevelopmentToProductionDeliver
		/// </summary>
		/// <value>The Id DevelopmentToProductionDeliver.</value>
        [Column("idDevToProdDeliver", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract DevelopmentToProductionDeliver DevelopmentToProductionDeliver { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("dpdContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
