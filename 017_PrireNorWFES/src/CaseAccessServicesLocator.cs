/*
 * Specializes GlobalLazyComponentForLegacyCode for ICaseAccessServices and adds no members of its
 * own.
 */
using Prirenor.Injection.ServiceLocator;


namespace PrireNor.WFES
{
	public class CaseAccessServicesLocator : GlobalLazyComponentForLegacyCode<ICaseAccessServices> 
	{
		public CaseAccessServicesLocator() : base()
		{
		}
	}

}
