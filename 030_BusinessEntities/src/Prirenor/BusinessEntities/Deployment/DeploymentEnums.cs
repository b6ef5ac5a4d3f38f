using System.Web;

namespace PrireNor.BusinessEntities.Deployment
{
	/// <summary>
	/// Order matters: without explicit values the members take 0, 1 and 2, so inserting a member
	/// shifts every stored value after it.
	/// </summary>
	public enum ReferencingMethod
	{
		ById,
		ByName,
		ByNameOrId
	};

	/// <summary>
	/// Possible deployment content types
	/// </summary>
	public enum DeployContentType
	{
		/// <summary>
		/// Explicit values start at 1, so a default zero matches no member and must be treated as
		/// unset.
		/// </summary>
		Baseline = 1,
		MtdSubSetSource = 2,
		MtdPrireNorDiffs = 3,
		MtdEntDiffs = 4,
		SqlScriptSet = 5
	};

	
	/// <summary>
	/// Members are implicitly numbered from 0, so NotValid is also the default value of a new
	/// field.
	/// </summary>
	/// <summary>
	/// Deployment flags of an application (its dplyApplication column).
	/// </summary>
	[System.Flags]
	public enum DeploymentState
	{
		None = 0,
		InstalledForProduction = 1,
		InstalledForDesign = 2,
		Rebased = 4
	}

	public enum CacheState
	{
		NotValid,
		Valid,
		Corrupt
	}
}
