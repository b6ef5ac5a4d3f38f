namespace PrireNor.Defs
{
	/// <summary>
	/// Interface to define all logic to show entity elements
	/// </summary>
	public interface IEntityMagicForm : IMagicForm
	{
		/// <summary>
		/// Gets or Set the show disabled element flag
		/// </summary>
		bool ShowDisabledFlag { get; set; }

		/// <summary>
		/// Gets or sets the error Message
		/// </summary>
		string ErrorMessage { get; set; }

		#region Methods

		/// <summary>
		/// Renders the entity element
		/// </summary>
		/// <param name="idEntity">Entity ID</param>
		/// <param name="idSurrogateKey">Surrogate key value</param>
		/// <param name="idFact">Fact ID</param>
		/// <param name="idLeftEntityFact">Parent Entity ID</param>
		void RenderEntity(int idEntity, int idSurrogateKey, int idFact, int idLeftEntityFact);

		/// <summary>
		/// Renders the entity element
		/// </summary>
		/// <param name="idEntity">Entity ID</param>
		/// <param name="sidSurrogateKey">Surrogate key value</param>
		/// <param name="idFact">Fact ID</param>
		/// <param name="idLeftEntityFact">Parent Entity ID</param>
		void RenderEntity(int idEntity, string sidSurrogateKey, int idFact, int idLeftEntityFact);

		/// <summary>
		/// If set to true a row will be insert on the grid. Default value is false
		/// </summary>
		bool InsertRowOnRender { get; set; }
		#endregion
	}
}
