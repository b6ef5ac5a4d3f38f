/*
 * Runs a configured interface through CInterfacesManager, choosing the call shape from the caller
 * kind in the data model. Every branch first resolves a CInterfaceInstance, either converted from
 * an instance the model already carries or loaded by IdInterfaceInstance, and then checks its
 * InterfaceParams. The rule-or-transfer branch calls executeInterface2 when InterfaceParams is set
 * and executeInterface otherwise. The render-button and default branches call executeInterface2
 * only when InterfaceParams is set, and do nothing otherwise. The class is registered as a
 * singleton, so its single field is shared by all calls, while each call builds its own
 * CInterfacesManager.
 */
using System;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.Interfaces.DataServices
{
    using Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(typeof(IInterfaceManagerLegacy), LifetimeScope = LifetimeScopeType.Singleton)]
    public class InterfaceManagerLegacy : IInterfaceManagerLegacy
    {
        /// <summary>
        /// The converter is the only state kept between calls, and it is used only when the data
        /// model already holds an InterfaceInstance.
        /// </summary>
        private IInterfaceInstanceMetadataConverter _metadataAdapter;

        public InterfaceManagerLegacy(IInterfaceInstanceMetadataConverter metadataAdapter)
        {
            this._metadataAdapter = metadataAdapter;
        }

        /// <summary>
        /// Invokes the specified data model
        /// </summary>
        /// <param name="dataModel">Interface data model</param>
        public void Invoke(PrireNor.WFES.Interfaces.Model.InterfaceManagerDataModel dataModel)
        {
            var interfaceManager = new CInterfacesManager();
            if ((dataModel.Caller == InterfaceManagerDataModel.InterfaceCaller.RuleOrTransfer))
            {
                var ii2 = GetInterfaceInstanceData(dataModel);

                // When parameters are defined, the executeInterface2 overload receives the task
                // name and radication number; without them the call falls back to
                // executeInterface, which takes the support scopes instead.
                if (ii2.InterfaceParams != null)
                {
                    // The radication number is written to the operation cache only on this path,
                    // just before executeInterface2; the other branches leave the cache unchanged.
                    CCacheManager.OperationCache.Add("RDNB", "0", dataModel.RadicationNumber);
                    interfaceManager.executeInterface2(
                    dataModel.Scopeable,
                    dataModel.ContextEntity,
                    dataModel.ContextXPath, 
                    dataModel.TaskName, 
                    dataModel.RadicationNumber, 
                    dataModel.WorkItemId,
                    ii2);
                }
                else
                {
                    interfaceManager.executeInterface(
                       dataModel.WorkItemId,
                       dataModel.SupportScopes,
                       dataModel.Scopeable,
                       dataModel.ContextEntity,
                       ii2
                       );
                }
            }
            else if (dataModel.Caller == InterfaceManagerDataModel.InterfaceCaller.RenderButton)
            {
                var ii2 = GetInterfaceInstanceData(dataModel);

                // For a render button, an instance with no parameters runs nothing and returns
                // without error.
                if (ii2.InterfaceParams != null)
                {
                    CEntity ent = null;
                    // The entity passed on is looked up by AppEntityName; dataModel.ContextEntity
                    // is not used in this branch.
                    ent = CEntityManager.GetEntity(dataModel.AppEntityName);

                    var contextXpath = dataModel.ContextXPath;

                    PrireNor.PAL.IScopeable scope = null;
                    // A null Scopeable stops the call with an ApplicationException. A non-null
                    // value that is not a PAL IScopeable becomes a null scope through the as cast.
                    if (dataModel.Scopeable != null)
                    {
                        scope = dataModel.Scopeable as PrireNor.PAL.IScopeable;
                    }
                    else
                    {
                        throw new ApplicationException("Invalid Scope");                        

                    }

                    interfaceManager.executeInterface2(
                       dataModel.WorkItemId,
                       null,
                       dataModel.RadicationNumber,                        
                       ii2,
                       scope,
                       ent,
                       contextXpath);
                }
            }
            else
            {
                // Any caller other than the two above lands here; no task or radication number is
                // passed, and the cache is not touched.
                var interfaceManagerTmp = new CInterfacesManager();
                var ii2 = GetInterfaceInstanceData(dataModel);

                if (ii2.InterfaceParams != null)
                {
                    interfaceManagerTmp.executeInterface2(
                        dataModel.WorkItemId,
                        null,
                        null,
                        ii2,
                        dataModel.Scopeable,
                        dataModel.ContextEntity,
                        dataModel.ContextXPath);
                }
            }
        }

        /// <summary>
        /// An InterfaceInstance supplied in the model takes precedence; IdInterfaceInstance is read
        /// only when it is null, and a fresh CInterfacesManager then loads the stored definition.
        /// </summary>
        private CInterfaceInstance GetInterfaceInstanceData(InterfaceManagerDataModel dataModel)
        {
            if (dataModel.InterfaceInstance == null)
            {
                var interfaceManager = new CInterfacesManager();
                return interfaceManager.getInterfaceInstanceData(dataModel.IdInterfaceInstance);
            }

            return _metadataAdapter.ConvertToCInterfaceInstance(dataModel.InterfaceInstance, dataModel.InterfaceInstanceEnvironment);
        }
    }
}
