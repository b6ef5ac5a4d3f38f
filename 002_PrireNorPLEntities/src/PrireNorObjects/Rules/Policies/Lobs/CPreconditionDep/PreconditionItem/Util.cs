using PrireNor.PL.Entities.Util.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
	/// <summary>
	/// class Util
	/// </summary>
	public class Util : AbstractUtil
	{
	}
}
