namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
	using System;
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// ProductionToDevelopmentRebase class 
	/// </summary>
	[Table("BADplProdToDevRebase", TableContentType.Metadata)]
	public abstract class ProductionToDevelopmentRebase 
	{
		/// <summary>
		/// Initializes a new instance of the ProductionToDevelopmentRebase class.
		/// </summary>
		protected ProductionToDevelopmentRebase()
		{
		}
		
		/// <summary>
		/// Gets or sets the Id property.
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProdToDevRebase", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		
		/// <summary>
		/// Gets or sets the Guid property.
		/// </summary>
		/// <value>The Guid.</value>
		[Column("guidProdToDevRebase", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        /// <value>The Name.</value>
        [Column("pdrName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

		/// <summary>
		/// Gets or sets the CreationDate property.
		/// </summary>
		/// <value>The CreationDate.</value>
		[Column("pdrCreationDate", CanBeNull = false)]
		public abstract DateTime CreationDate { get; set; }
		
		/// <summary>
		/// Gets or sets the BasicContent property.
		/// </summary>
		/// <value>The BasicContent.</value>
		[Column("pdrBasicData")]
		public abstract byte[] BasicContent { get; set; }
		
		/// <summary>
		/// Gets or sets the DeploymentState property.
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyProdToDevRebase", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
