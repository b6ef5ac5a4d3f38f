/*
 * Turns a parsed JSON catalog into value objects: a module's submodules are keyed by name, each
 * submodule's resource objects merge into one key-value dictionary, and a language's submodule
 * resources can be overwritten in place.
 */
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs.ValueObjects;

namespace PrireNor.Resources.Utils
{
	public class CResourceCatalogUtils
	{

		public CResourceCatalogUtils()
		{
		}

		#region Process Methods

		private ModuleVO ProcessModule(JSONObject module)
		{
			ModuleVO result = new ModuleVO();
			
			//Get all modules information and store them in an efficient manner
			result.Name = module.getString("name");
			JSONArray submodules = (JSONArray)module.get("submodules");

			Dictionary<string, SubModuleVO> subModules = new Dictionary<string, SubModuleVO>();

			// Dictionary.Add throws ArgumentException if two submodules share a name.
			for (int i = 0; i < submodules.Length; i++)
			{
				JSONObject submod = submodules.getJSONObject(i);
				subModules.Add(submod.getString("name"), this.ProcessSubModule(submod));
			}

			result.Submodules = subModules;

			return result;
		}

		private SubModuleVO ProcessSubModule(JSONObject submodule)
		{
			SubModuleVO result = new SubModuleVO() { Name = submodule.getString("name") };
			JSONArray resources = (JSONArray)submodule.get("resources");
			result.Resources = this.ProcessResources(resources);
			return result;
		}

		private Dictionary<string, object> ProcessResources(JSONArray resources)
		{
			Dictionary<string, object> resDictionary = new Dictionary<string, object>();

			for (int i = 0; i < resources.Length; i++)
			{
				JSONObject resObject = resources.getJSONObject(i);
				foreach (string resKey in resObject.keys())
				{
					// The first value seen for a key wins; for example [{"a":1},{"a":2,"b":3}]
					// yields a=1 and b=3.
					if (!resDictionary.ContainsKey(resKey))
						resDictionary.Add(resKey, resObject.get(resKey));
				}
			}

			return resDictionary;
		}

		/// <summary>
		/// Mutates and returns the same LanguageVO; the module and submodule must already exist or
		/// the indexers throw KeyNotFoundException, while existing keys are replaced and new ones
		/// added.
		/// </summary>
		private LanguageVO OverrideSubmodule(LanguageVO originalLng, string module, string subModule, Dictionary<string, object> resources)
		{
			foreach (string resKey in resources.Keys)
			{
				((Dictionary<string, object>)originalLng.Modules[module].Submodules[subModule].Resources)[resKey] = resources[resKey];
			}

			return originalLng;
		}
		#endregion
	}
}
