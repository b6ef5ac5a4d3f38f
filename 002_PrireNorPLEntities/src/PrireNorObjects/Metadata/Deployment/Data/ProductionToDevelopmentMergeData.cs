using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// ProductionToDevelopmentMergeData entity
	/// </summary>
	[Table("BADplProdToDevMergeData", TableContentType.Data)]
	public abstract class ProductionToDevelopmentMergeData
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProdToDevMergeData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id ProductionToDevelopmentMerge
		/// </summary>
		/// <value>The Id ProductionToDevelopmentMerge.</value>
        [Column("idProdToDevMerge", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract ProductionToDevelopmentMerge ProductionToDevelopmentMerge { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("pdmContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
