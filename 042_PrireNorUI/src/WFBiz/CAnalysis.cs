/*
 * Declares CAnalysis, a CSite-derived page type with only an empty constructor.
 */
namespace PrireNor.UI.WFBiz
{
	public class CAnalysis : CSite
	{		
		public CAnalysis()
		{
		}

	}
}
