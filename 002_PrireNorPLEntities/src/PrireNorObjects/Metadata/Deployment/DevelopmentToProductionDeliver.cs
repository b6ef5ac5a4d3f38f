namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
	using System;
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// DevelopmentToProductionDeliver class 
	/// </summary>
	[Table("BADplDevToProdDeliver", TableContentType.Metadata)]
	public abstract class DevelopmentToProductionDeliver 
	{
		/// <summary>
		/// Initializes a new instance of the DevelopmentToProductionDeliver class.
		/// </summary>
		protected DevelopmentToProductionDeliver()
		{
		}
		
		/// <summary>
		/// Gets or sets the Id property.
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDevToProdDeliver", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		
		/// <summary>
		/// Gets or sets the Guid property.
		/// </summary>
		/// <value>The Guid.</value>
		[Column("guidDevToProdDeliver", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }
		
		/// <summary>
		/// Gets or sets the DeploymentPackage property.
		/// </summary>
		/// <value>The DeploymentPackage.</value>
		[Column("idDeploymentPackage", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract DeploymentPackage DeploymentPackage { get; set; }
		
		/// <summary>
		/// Gets or sets the Name property.
		/// </summary>
		/// <value>The Name.</value>
		[Column("dpdName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string Name { get; set; }
		
		/// <summary>
		/// Gets or sets the CreationDate property.
		/// </summary>
		/// <value>The CreationDate.</value>
		[Column("dpdDeliverDate", CanBeNull = false)]
		public abstract DateTime CreationDate { get; set; }
		
		/// <summary>
		/// Gets or sets the BasicContent property.
		/// </summary>
		/// <value>The BasicContent.</value>
		[Column("dpdBasicData")]
		public abstract byte[] BasicContent { get; set; }
		
		/// <summary>
		/// Gets or sets the DeploymentState property.
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyDevToProdDeliver", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
