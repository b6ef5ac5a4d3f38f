/*
 * Declares two contracts for storing and reading precompiled resource data per language context.
 * Each covers the same three kinds of data: per-language value dictionaries, one default
 * dictionary, and client resources. The public interface builds these from catalog resources
 * through a resource converter and reads them back as typed results. The internal interface saves
 * and reads the same three kinds as raw JSON strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Resources.PrecompiledServices
{
	/// <summary>
	///     Class to handle multilanguage for the generatedResourcesService
	/// </summary>
	public interface IPrecompiledMultilanguage
	{
		/// <summary>
		/// All resources are passed with a separate language list, so a call can rebuild only some
		/// languages.
		/// </summary>
		void SaveResourceValueDictionaries(Multilanguage.LanguageContext context, 
			IResourceConverterHelper converter, 
			IEnumerable<CatalogResource> allResources, 
			IEnumerable<string> languagesToBuild);

		void SaveDefaultResourceValueDictionary(Multilanguage.LanguageContext context, 
			IResourceConverterHelper resourceConverter, 
			List<CatalogResource> allResources);

		/// <summary>
		/// Client resources are also narrowed by a set of categories.
		/// </summary>
		void SaveClientResources(Multilanguage.LanguageContext context, 
			IResourceConverterHelper converter, 
			IEnumerable<CatalogResource> allResources, 
			IEnumerable<string> languagesToBuild,
			IEnumerable<string> categories);

		/// <summary>
		/// The dictionary is returned read-only, so callers cannot change what was loaded.
		/// </summary>
		ReadOnlyDictionary<string, string> GetResourceValueDictionary(Multilanguage.LanguageContext context, string language);

		string GetClientResources(Multilanguage.LanguageContext context, string language);

		ReadOnlyDictionary<string, string> GetDefaultResourceValueDictionary(Multilanguage.LanguageContext context);

		/// <summary>
		/// The result is nullable, so callers must handle a missing changeset build.
		/// </summary>
		int? GetChangesetBuild(ReadOnlyDictionary<string, string> resources);
	}

	/// <summary>
	///     Class to handle multilanguage for the generatedResourcesService
	/// </summary>
	internal interface IRawPrecompiledMultilanguage
	{
		string GetRawResourceValueData(Multilanguage.LanguageContext context, string languageCode);

		string GetRawDefaultResourceValueDictionary(Multilanguage.LanguageContext context);

		string GetRawClientResources(Multilanguage.LanguageContext context, string languageCode);

		void SaveRawResourceValueData(Multilanguage.LanguageContext context, string languageCode, string resourcesAsJson);

		void SaveRawDefaultResourceValueDictionary(Multilanguage.LanguageContext context, string resourcesAsJson);

		void SaveRawClientResources(Multilanguage.LanguageContext context, string languageCode, string resourcesAsJson);
	}
}
