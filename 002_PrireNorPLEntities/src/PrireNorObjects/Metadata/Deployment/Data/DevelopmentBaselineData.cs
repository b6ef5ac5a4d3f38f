using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment.Data
{
	/// <summary>
	/// DevelopmentBaselineData entity
	/// </summary>
	[Table("BADplDevBaselineData", TableContentType.Data)]
	public abstract class DevelopmentBaselineData
	{
		#region Properties
		/// <summary>
		/// Gets or sets the Id
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDevBaselineData", CanBeNull = false), TypeColumn("Id")]
		public abstract int Id { get; set; }

		/// <summary>
		/// Gets or sets the Id DevelopmentBaseline
		/// </summary>
		/// <value>The Id DevelopmentBaseline.</value>
        [Column("idDevBaseline", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
		public abstract DevelopmentBaseline DevelopmentBaseline { get; set; }

		/// <summary>
		/// Gets or sets the Content
		/// </summary>
		/// <value>The Content.</value>
		[Column("dbContent", CanBeNull = false)]
		public abstract byte[] Content { get; set; }

		#endregion
	}
}
