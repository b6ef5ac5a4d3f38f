/*
 * Gets the relational script for an adapter action by taking, from the update-relational factory,
 * the implementation keyed by the action's runtime type and calling its GetScript. The static
 * IsForNewImplementation test considers post-deploy actions and actions whose relational object
 * carries query parameters. It accepts them only when the catalog type is a category, an action, a
 * workflow item diagram or diagram link, or an application or alias being deleted.
 */
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.MD.Persistence;
using System;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    class UpdateRelationalByScriptAdapter : IUpdateRelational
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private readonly IUpdateRelationalFactory _updateRelationalFactory;

        public UpdateRelationalByScriptAdapter(IDataProviderFactory dataProviderFactory, IUpdateRelationalFactory updateRelationalFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            _updateRelationalFactory = updateRelationalFactory;
        }

        public string GetScript(AdapterAction adapterAction)
        {
            // GetType yields the runtime type, so a PostDeployAdapterAction is resolved under its
            // own key rather than as AdapterAction.
            return _updateRelationalFactory.GetInstance(adapterAction.GetType()).GetScript(adapterAction);
        }

        public static bool IsForNewImplementation(AdapterAction adapterAction)
        {
            if (adapterAction is PostDeployAdapterAction ||  adapterAction.RelationalObject is IQueryParamsForRelationalObject)
            {
                // For a PostDeployAdapterAction whose relational object lacks
                // IQueryParamsForRelationalObject, this cast throws InvalidCastException.
                var objectType = ((IQueryParamsForRelationalObject)adapterAction.RelationalObject).Type;
                if (objectType.Equals(Prirenor.Catalog.Objects.Category) ||
                    objectType.Equals(Prirenor.Catalog.Objects.WORKFLOW_ITEM_DIAGRAM_LINK) ||
                    objectType.Equals(Prirenor.Catalog.Objects.Action) ||
                    objectType.Equals(Prirenor.Catalog.Objects.WORKFLOW_ITEM_DIAGRAM) ||
                    ApplyMergeToApplicationOrCategory(objectType, adapterAction.ScriptActionType))
                {
                    return true;
                }
            }          
            return false;
        }

        private static bool ApplyMergeToApplicationOrCategory(Prirenor.Catalog.Objects catalogObject, ScriptActionType scriptActionType)
        {            
            // Example: Application with Delete gives true. Application with any other action type,
            // or Delete of another object, gives false.
            return scriptActionType.Equals(ScriptActionType.Delete) && (catalogObject.Equals(Prirenor.Catalog.Objects.Application) || catalogObject.Equals(Prirenor.Catalog.Objects.ALIAS));
        }
    }
}
