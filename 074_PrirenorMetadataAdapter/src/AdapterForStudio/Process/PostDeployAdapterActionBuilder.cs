/*
 * Turns deployment change-set actions into post-deploy adapter actions for the catalog objects
 * being merged. Each action's Id is turned into a Guid and looked up in the merge dictionary. The
 * matched object's runtime type picks a converter from the factory. The converted result and the
 * object's Type then form one adapter action. An action with no matching object, or with no
 * registered converter, produces nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PostDeployAdapterActionBuilder : IPostDeployAdapterActionBuilder
    {
        private readonly IDeployObjectConverterFactory _deployObjectConverterFactory;

        public PostDeployAdapterActionBuilder(IDeployObjectConverterFactory deployObjectConverterFactory)
        {
            _deployObjectConverterFactory = deployObjectConverterFactory;
        }

        public List<PostDeployAdapterAction> BuildAdapterActions(List<ChangeSetAction> actions, Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge)
        {
            var adapterActions = new List<PostDeployAdapterAction>();
            // The filter runs before the loop, so only actions whose Id is a key in the dictionary
            // get looked up. An action repeated in the list yields one adapter action per
            // occurrence, in input order.
            actions.Where(action => catalogObjectsToMerge.ContainsKey(new Guid(action.Id))).ToList().ForEach(action => 
            {
                var coreObject = catalogObjectsToMerge[new Guid(action.Id)];
                IDeployObjectConverter deployObjectConverter;
                // The converter is found by the object's concrete runtime type, not its declared
                // type. When no converter is registered, the action is skipped without error.
                var found = _deployObjectConverterFactory.TryGetInstance(coreObject.GetType(), out deployObjectConverter);
                if (found)
                {
                    var catalog = deployObjectConverter.Convert(action, coreObject);
                    adapterActions.Add(PostDeployAdapterAction.CreateInstance(catalog, coreObject.Type));
                }
            });
            return adapterActions;
        }
    }
}
