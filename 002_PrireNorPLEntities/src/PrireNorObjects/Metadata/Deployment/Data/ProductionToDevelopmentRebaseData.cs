using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// ProductionToDevelopmentRebaseData entity
	/// </summary>
	[Table("BADplProdToDevRebaseData", TableContentType.Data)]
	public abstract class ProductionToDevelopmentRebaseData
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProdToDevRebaseData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id ProductionToDevelopmentRebase
		/// </summary>
		/// <value>The Id ProductionToDevelopmentRebase.</value>
        [Column("idProdToDevRebase", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract ProductionToDevelopmentRebase ProductionToDevelopmentRebase { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("pdrContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
