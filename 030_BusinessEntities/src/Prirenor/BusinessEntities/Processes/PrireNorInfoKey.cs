namespace Prirenor.BusinessEntities.Processes
{
	/// <summary>
	/// Enum with valid key for Prirenor Info
	/// </summary>
	public enum PrireNorInfoKey
	{
		/// <summary>
		/// Key= Build
		/// </summary>
		Build,

		/// <summary>
		/// Key= Client
		/// </summary>
		Client,

		/// <summary>
		/// Key= ClientGUID
		/// </summary>
		ClientGUID,

		/// <summary>
		/// Key= DBRevision
		/// </summary>
		DBRevision,

		/// <summary>
		/// Key = Environment
		/// </summary>
		Environment,

		/// <summary>
		/// Key= SP
		/// </summary>
		SP,

		/// <summary>
		/// Key= UnicodeSupport
		/// </summary>
		UnicodeSupport,

		/// <summary>
		/// Key= Version
		/// </summary>
		Version,

		/// <summary>
		/// Key = AdvancedDply
		/// </summary>
		AdvancedDply,

		/// <summary>
		/// Key = CurrentVersion
		/// </summary>
		CurrentVersion,

		/// <summary>
		/// Key = DeleteTemporaryFiles
		/// </summary>
		DeleteTemporaryFiles,

		/// <summary>
		/// Key = LastChangeSet
		/// </summary>
		LastChangeSet,

		/// <summary>
		/// Key = RepositoryDefinition
		/// </summary>
		RepositoryDefinition
	}
}
