namespace PrireNor.WFES.Query.Facade
{
	/// <summary>
	/// Query Definition by Entity
	/// </summary>
	public class EntityQueryDefinition : QueryDefinition
	{
		private int _idEntity;
		/// <summary>
		/// Extra filter text carried with the definition; it is stored as given.
		/// </summary>
		private string _additionalWhereClause;

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityQueryDefinition"/> class.
		/// </summary>
		/// <param name="idEntity">The identifier entity.</param>
		public EntityQueryDefinition(int idEntity)
		{
			_idEntity = idEntity;
		}

		/// <summary>
		/// Gets or sets the additional where clause.
		/// </summary>
		/// <value>The additional where clause.</value>
		public string AdditionalWhereClause
		{
			get { return _additionalWhereClause; }
			set { _additionalWhereClause = value; }
		}

		/// <summary>
		/// Gets the id of entity.
		/// </summary>
		public int IdEntity
		{
			get { return _idEntity; }
		}
	}
}
