/*
 * GetScript copies the action, its catalog type and its query parameters into base-class fields.
 * The base then looks up the template by key and provider and calls one of the two hooks, which
 * format identically.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Entity
{
	internal class CreateRelationalScriptForAdapter : ObtainScriptFromResource, IUpdateRelational
	{
		public CreateRelationalScriptForAdapter(IDataProviderFactory dataProviderFactory)   
		{
			_dataProviderFactory = dataProviderFactory;
		}
		
		public string GetScript(AdapterAction adapterAction)
		{
			// These fields must be set before the base GetScript runs, because it reads them to
			// build the resource key. Each call overwrites the previous action's state.
			_adapterAction = adapterAction;
			_scriptActionType = adapterAction.ScriptActionType;
			_catalogObject = ((IQueryParamsForRelationalObject)adapterAction.RelationalObject).Type;
			parameters = ((IQueryParamsForRelationalObject) adapterAction.RelationalObject).getParametersForQuery(_scriptActionType);
			return GetScript();
		}

		internal override string ScriptSQLServer()
		{
			// For Delete, the parameters list holds only the Id string, so the template's {0}
			// receives it.
			return string.Format(resource, parameters.ToArray());
		}

		internal override string ScriptOracle()
		{
			return string.Format(resource, parameters.ToArray());
		}
	}
}
