/*
 * Base for resource-driven scripts. Subclasses set the catalog type, the action and the
 * parameters, then call GetScript. GetScript loads a template by a composed key into the resource
 * field and dispatches to the provider hook.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Entity
{
	internal abstract class ObtainScriptFromResource
	{
		internal IDataProviderFactory _dataProviderFactory;
		internal Objects _catalogObject;
		internal ScriptActionType _scriptActionType;
		internal AdapterAction _adapterAction;
		internal List<string> parameters;

		internal string keyFormat = "{0}_{1}_{2}";
		internal string resource;

		internal abstract string ScriptSQLServer();
		internal abstract string ScriptOracle();

		internal string GetScript()
		{
			resource = ScriptBuildersResource.ResourceManager.GetString(GetKeyResource());
			// Every provider other than Oracle takes the SQL Server path.
			if (_dataProviderFactory.GetDataProvider().ProviderType != EProviderType.Oracle)
			{
				return ScriptSQLServer();
			}
			return ScriptOracle();
		}

		internal string GetKeyResource()
		{
			// For example, catalog type T with action Delete on an Oracle provider gives the key
			// "T_Delete_Oracle".
			return String.Format(keyFormat, _catalogObject.ToString(), _scriptActionType.ToString(), _dataProviderFactory.GetDataProvider().ProviderType.ToString());
		}
	}
}
