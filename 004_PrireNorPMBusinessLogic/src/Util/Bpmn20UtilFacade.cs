/*
 * Implements IBpmn20UtilFacade by passing both diagram-model updates, unchanged, to the
 * IResourcesUtil it is given at construction, so that object alone decides how removed or renamed
 * resources are reflected in the model.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Registered as the default implementation of <see cref="IBpmn20UtilFacade"/>: hands both
    /// updates on to the resources util.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class Bpmn20UtilFacade : IBpmn20UtilFacade
    {
        /// <summary>
        /// Set once by the constructor and never replaced, so every call on this instance goes to
        /// the same resources util.
        /// </summary>
        private IResourcesUtil _resourcesUtil;

        public Bpmn20UtilFacade(IResourcesUtil resourcesUtil)
        {
            this._resourcesUtil = resourcesUtil;
        }

        #region IBpmn20UtilFacade Members

        public void UpdateModelResourcesRemoved(DiagramModel diagramModel, List<Resource> resourcesRemoved)
        {
            // The same DiagramModel instance is passed through, so any changes the resources util
            // makes to it are visible to the caller afterwards.
            this._resourcesUtil.UpdateModelResourcesRemoved(diagramModel, resourcesRemoved);
        }

        public void UpdateModelResourcesChanged(DiagramModel diagramModel, Dictionary<string, string> resourcesChanged)
        {
            this._resourcesUtil.UpdateModelResourcesChanged(diagramModel, resourcesChanged);
        }

        #endregion
    }
}
