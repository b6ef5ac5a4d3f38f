/*
 * Turns a catalog resource into a string for a language, given a default language and a workspace
 * id, and resolves cultures by name.
 */
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Resources.PrecompiledServices
{
	public interface IResourceConverterHelper
	{
		string ConvertToValue(CatalogResource resource, string language, string defaultLanguage, System.Guid workspaceId);

		string ConvertToDefaultValue(CatalogResource resource, string language, string defaultLanguage, System.Guid workspaceId);

		Culture GetCulture(string cultureName);

		string ConvertToClientValue(CatalogResource arg1, string arg2, string arg3, System.Guid arg4);
	}
}
