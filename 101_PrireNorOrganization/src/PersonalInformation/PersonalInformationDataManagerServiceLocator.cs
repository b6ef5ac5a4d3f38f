/*
 * Declares a body-less subclass that fixes the generic base's type argument to
 * IPersonalInformationDataManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization.PersonalInformation
{
    public class PersonalInformationDataManagerServiceLocator : GlobalLazyComponentForLegacyCode<IPersonalInformationDataManager>
    {
    }
}
