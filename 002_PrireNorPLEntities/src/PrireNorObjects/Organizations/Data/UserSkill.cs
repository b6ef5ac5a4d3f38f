namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
	using PrireNor.PL.PersistenceEngine.Attributes;

	/// <summary>
	/// UserSkill class 
	/// </summary>
	[Table("UserSkill", TableContentType.Data)]
	public abstract class UserSkill 
	{
		/// <summary>
		/// Gets or sets the idUser property.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idUser { get; set; }
		
		/// <summary>
		/// Gets or sets the idSkill property.
		/// </summary>
		/// <value>The idSkill.</value>
		[Column("idSkill", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idSkill { get; set; }
	}
}
