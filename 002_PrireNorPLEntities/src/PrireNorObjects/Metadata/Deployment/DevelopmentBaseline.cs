namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
	using System;
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// Development Baseline class 
	/// </summary>
	[Table("BADplDevBaseline", TableContentType.Metadata)]
	public abstract class DevelopmentBaseline 
	{
		/// <summary>
		/// Initializes a new instance of the DevelopmentBaseline class.
		/// </summary>
		protected DevelopmentBaseline()
		{
		}
		
		/// <summary>
		/// Gets or sets the Id property.
		/// </summary>
		/// <value>The Id.</value>
		[Column("idDevBaseline", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int Id { get; set; }
		
		/// <summary>
		/// Gets or sets the Guid property.
		/// </summary>
		/// <value>The Guid.</value>
		[Column("guidDevBaseline", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid Guid { get; set; }
		
		/// <summary>
		/// Gets or sets the DbName property.
		/// </summary>
		/// <value>The DbName.</value>
		[Column("dbName", CanBeNull = false)]
		public abstract string DbName { get; set; }
		
		/// <summary>
		/// Gets or sets the MetadataVersion property.
		/// </summary>
		/// <value>The MetadataVersion.</value>
		[Column("dbVersion", CanBeNull = false)]
		public abstract int MetadataVersion { get; set; }
		
		/// <summary>
		/// Gets or sets the CreationDate property.
		/// </summary>
		/// <value>The CreationDate.</value>
		[Column("dbCreationDate", CanBeNull = false)]
		public abstract DateTime CreationDate { get; set; }
		
		/// <summary>
		/// Gets or sets the BasicContent property.
		/// </summary>
		/// <value>The BasicContent.</value>
		[Column("dbBasicData")]
		public abstract byte[] BasicContent { get; set; }
		
		/// <summary>
		/// Gets or sets the DeploymentState property.
		/// </summary>
		/// <value>The DeploymentState.</value>
		[Column("dplyDevBaseline", CanBeNull = false)]
		public abstract int DeploymentState { get; set; }
	}
}
