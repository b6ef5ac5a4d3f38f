/*
 * Exposes ICaseNumberManager through GlobalLazyComponentForLegacyCode; the class adds no members.
 */
using Prirenor.Injection.ServiceLocator;
using Prirenor.WFES.ProcessEngine.CaseNumber;

namespace  Prirenor.WFES.ProcessEngine.CaseNumber
{
    public class CaseNumberManagerServiceLocator
        : GlobalLazyComponentForLegacyCode<ICaseNumberManager>
    {

    }
}
