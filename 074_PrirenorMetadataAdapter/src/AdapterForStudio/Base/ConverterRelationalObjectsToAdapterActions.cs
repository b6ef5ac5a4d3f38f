/*
 * Wraps each relational object, in input order, in an adapter action marked as a merge. No object
 * is skipped or given any other action type.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ConverterRelationalObjectsToAdapterActions : IConverterRelationalObjectsToAdapterActions
    {
        public List<AdapterAction> Convert(List<IRelationalObject> relationalObjects)
        {
            List<AdapterAction> adapterActions = new List<AdapterAction>();
            // A null list throws here, and an empty one gives an empty result.
            relationalObjects.ForEach(relationalObject => adapterActions.Add(new AdapterAction{ScriptActionType = ScriptActionType.Merge, RelationalObject = relationalObject}));
            return adapterActions;
        }
    }
}
