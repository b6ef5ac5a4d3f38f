/*
 * Subclasses GlobalLazyComponentForLegacyCode for ICatalogQLSettingsManager and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Catalog.Interfaces
{
	public class CatalogQLSettingsManagerServiceLocator : GlobalLazyComponentForLegacyCode<ICatalogQLSettingsManager>
	{
	}
}
