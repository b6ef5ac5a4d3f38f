namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// UserRole class 
	/// </summary>
	[Table("UserRole", TableContentType.Data)]
	public abstract class UserRole 
	{
		/// <summary>
		/// Gets or sets the idUser property.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idUser { get; set; }
		
		/// <summary>
		/// Gets or sets the idRole property.
		/// </summary>
		/// <value>The idRole.</value>
		[Column("idRole", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idRole { get; set; }
	}
}
