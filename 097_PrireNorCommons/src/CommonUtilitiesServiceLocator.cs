/*
 * Closes the generic locator base over ICommonUtilities and adds no members or constructor logic.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons
{
    public class CommonUtilitiesServiceLocator : GlobalLazyComponentForLegacyCode<ICommonUtilities>
    {
        public CommonUtilitiesServiceLocator()
        {

        }
    }
}
