namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
	using System;
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// Area class 
	/// </summary>
	[Table("Area", TableContentType.Metadata)]
	public abstract class Area 
	{
		/// <summary>
		/// Gets or sets the idArea property.
		/// </summary>
		/// <value>The idArea.</value>
		[Column("idArea", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idArea { get; set; }
		
		/// <summary>
		/// Gets or sets the areaName property.
		/// </summary>
		/// <value>The areaName.</value>
		[Column("areaName", CanBeNull = false)]
		[TypeColumn("Name")]
		public abstract string areaName { get; set; }
		
		/// <summary>
		/// Gets or sets the guidArea property.
		/// </summary>
		/// <value>The guidArea.</value>
		[Column("guidArea", CanBeNull = false)]
		[TypeColumn("Guid")]
		public abstract Guid guidArea { get; set; }
		
		/// <summary>
		/// Gets or sets the areaDisplayName property.
		/// </summary>
		/// <value>The areaDisplayName.</value>
		[Column("areaDisplayName")]
		public abstract string areaDisplayName { get; set; }
		
		/// <summary>
		/// Gets or sets the areaDescription property.
		/// </summary>
		/// <value>The areaDescription.</value>
		[Column("areaDescription")]
		public abstract string areaDescription { get; set; }
		
		/// <summary>
		/// Gets or sets the costArea property.
		/// </summary>
		/// <value>The costArea.</value>
		[Column("costArea")]
		public abstract double? costArea { get; set; }
		
		/// <summary>
		/// Gets or sets the dplyArea property.
		/// </summary>
		/// <value>The dplyArea.</value>
		[Column("dplyArea", CanBeNull = false)]
		public abstract int dplyArea { get; set; }
	}
}
