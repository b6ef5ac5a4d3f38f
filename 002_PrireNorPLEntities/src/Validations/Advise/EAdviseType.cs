namespace PrireNor.PL.Entities.Validations.Advise
{
	/// <summary>
	/// Represetns the different levels of Advise.
	/// </summary>
	public enum EAdviseType
	{
		/// <summary>
		/// If the information provided is really an information type advise.
		/// </summary>
		Information,
		/// <summary>
		/// If the information provided is really a warning type advise.
		/// </summary>
		Warning,
		/// <summary>
		/// If the information provided is really an error type advise.
		/// </summary>
		Error
	}
}
