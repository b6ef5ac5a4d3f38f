namespace PrireNor.PAL
{
	/// <summary>
	/// Interface for creating a new instance of a prirenor entity.
	/// </summary>
	public interface IBEClassFactory
	{	
		/// <summary>
		/// Creates a new IBaseEntity object with the ClassName parameter adn its ID.
		/// </summary>
		/// <param name="className">Entity name</param>
		/// <returns>BaseEntity</returns>
		IBaseEntity CreateBaseEntityInstance(string className);
	}
}
