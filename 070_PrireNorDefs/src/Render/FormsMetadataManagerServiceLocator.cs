/*
 * Lazy global access point for IFormsMetadataManager, inheriting everything from its generic base.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.Render
{
    public class FormsMetadataManagerServiceLocator : GlobalLazyComponentForLegacyCode<IFormsMetadataManager>
    {
    }
}
