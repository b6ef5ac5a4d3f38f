namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// UserOrganization class 
	/// </summary>
	[Table("UserOrg", TableContentType.Data)]
	public abstract class UserOrganization 
	{
		/// <summary>
		/// Gets or sets the idOrg property.
		/// </summary>
		/// <value>The idOrg.</value>
		[Column("idOrg", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idOrg { get; set; }
		
		/// <summary>
		/// Gets or sets the idUser property.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idUser { get; set; }
	}
}
