using Prirenor.Injection;
using Prirenor.Settings;

namespace PrireNor.Interop.Utils
{
    /// <summary>
    /// Gives legacy code lazy global access to the IFileWsdlParameter service.
    /// </summary>
    class FileWsdlParameterServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Interop.Utils.IFileWsdlParameter>
    {
    }
}
