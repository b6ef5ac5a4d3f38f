/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IPersonalInformationFacade, adding
 * no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.PersonalInformation
{
    public class PersonalInformationServiceLocator : GlobalLazyComponentForLegacyCode<IPersonalInformationFacade>
    {
    }
}
