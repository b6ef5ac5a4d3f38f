namespace PrireNor.PL.Entities.Validations.Advise
{
	/// <summary>
	/// Defines where the message should be showed.
	/// </summary>
	public enum EAdviseShowIn
	{
		/// <summary>
		/// The message is associated with the Action that the user is performing.
		/// </summary>
		InfoToAction,
		/// <summary>
		/// The message is associated with the deployment
		/// </summary>
		Deployment,
		/// <summary>
		/// The message should be showed in both.
		/// </summary>
		All
	}
}
