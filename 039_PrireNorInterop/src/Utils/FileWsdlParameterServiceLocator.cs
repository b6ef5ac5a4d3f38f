/*
 * Declares an empty internal subclass of the lazy locator component typed to IFileWsdlParameter.
 */
using Prirenor.Injection;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.Utils
{
    class FileWsdlParameterServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Interop.Utils.IFileWsdlParameter>
    {
    }
}
