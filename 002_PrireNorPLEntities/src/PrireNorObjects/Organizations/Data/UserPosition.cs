namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// UserPosition class 
	/// </summary>
	[Table("UserPosition", TableContentType.Data)]
	public abstract class UserPosition 
	{
		/// <summary>
		/// Gets or sets the idUser property.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idUser { get; set; }
		
		/// <summary>
		/// Gets or sets the idPosition property.
		/// </summary>
		/// <value>The idPosition.</value>
		[Column("idPosition", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idPosition { get; set; }
	}
}
