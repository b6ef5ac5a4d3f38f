namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
	using System;
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// ProductionToDevelopmentMerge class 
	/// </summary>
	[Table("BADplProdToDevMerge", TableContentType.Metadata)]
	public abstract class ProductionToDevelopmentMerge 
	{
		/// <summary>
		/// Initializes a new instance of the ProductionToDevelopmentMerge class.
		/// </summary>
		protected ProductionToDevelopmentMerge()
		{
		}
		
		/// <summary>
		/// Gets or sets the Id property.
		/// </summary>
		/// <value>The Id.</value>
		[Column("idProdToDevMerge", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		
		/// <summary>
		/// Gets or sets the Guid property.
		/// </summary>
		/// <value>The Guid.</value>
		[Column("guidProdToDevMerge", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }
		
		/// <summary>
		/// Gets or sets the ProductionToDevelopmentRebase property.
		/// </summary>
		/// <value>The ProductionToDevelopmentRebase.</value>
		[Column("idProdToDevRebase", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract ProductionToDevelopmentRebase ProductionToDevelopmentRebase { get; set; }
		
		/// <summary>
		/// Gets or sets the Name property.
		/// </summary>
		/// <value>The Name.</value>
		[Column("pdmName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name { get; set; }
		
		/// <summary>
		/// Gets or sets the CreationDate property.
		/// </summary>
		/// <value>The CreationDate.</value>
		[Column("pdmCreationDate", CanBeNull = false)]
		public abstract DateTime CreationDate { get; set; }
		
		/// <summary>
		/// Gets or sets the BasicContent property.
		/// </summary>
		/// <value>The BasicContent.</value>
		[Column("pdmBasicData")]
		public abstract byte[] BasicContent { get; set; }
		
		/// <summary>
		/// Gets or sets the DeploymentState property.
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyProdToDevMerge", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
