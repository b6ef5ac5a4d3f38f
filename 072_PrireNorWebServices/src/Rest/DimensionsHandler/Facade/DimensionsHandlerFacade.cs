/*
 * Passes dimension requests from the REST layer to the dimension metadata helper, adding the
 * caller's user id from the credential where the helper takes one. The facade keeps no state
 * beyond the injected helper, so its methods can be called in any order. Only EditDimension turns
 * a failure into a returned model; the other methods let helper exceptions reach the caller.
 */
using PrireNor.Analysis.ClientFacade.PublicServices;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;

using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.DimensionsHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DimensionsHandlerFacade : IDimensionsHandlerFacade
    {
        private readonly IDimensionMetadataHelper _dimensionMetadataHelper;

        public DimensionsHandlerFacade(IDimensionMetadataHelper dimensionMetadataHelper)
        {
            _dimensionMetadataHelper = dimensionMetadataHelper;
        }

        public WfClassModel[] GetActiveWFClasses()
        {
            // Only workflow classes of the Process type are requested.
            return _dimensionMetadataHelper.GetActiveWfClasses(EProcessType.Process);
        }
        public List<DimensionModel> GetDimensions(ICredential credential)
        {
            return _dimensionMetadataHelper.GetAllBusinessDimensions(credential.UserId);
        }

        public DimensionModel CreateAdministrableDimension(ICredential credential, string name, string displayName, string description, int idWfClass, string entityPath)
        {
            return _dimensionMetadataHelper.CreateAdministrableDimension(name, displayName, description, idWfClass,
                entityPath, credential.UserId);
        }

        public void DeleteDimension(int id, bool isAdministrable)
        {
            _dimensionMetadataHelper.RemoveAdministrableDimension(id);
        }

        public DimensionModel EditDimension(ICredential credential, int id, string name, string displayName, string description, int idWfClass, string entityPath)
        {
            try
            {
                return _dimensionMetadataHelper.UpdateDimension(id, name, displayName, description, idWfClass, entityPath, credential.UserId);
            }
            catch (Exception ex)
            {
                // Any exception becomes a DimensionModel whose only set value is ErrorMessage, so
                // callers must check that field rather than expect a throw.
                return new DimensionModel { ErrorMessage = ex.Message };
            }
        }

        public List<EntityPathNode> EntityPathChildNodesAction(string pathNodeType, int idNode, string nodeDisplayPath, string nodePath, int idWfClass)
        {
            List<EntityPathNode> result;
            // A negative idNode means there is no parent, so the root children of workflow class
            // idWfClass are requested. Otherwise the parent node is rebuilt from the request
            // values and -1 is sent in place of the class id. For example, idNode 5 with idWfClass
            // 3 sends (-1, node 5), while idNode -1 with idWfClass 3 sends (3, null).
            if (idNode < 0)
            {
                result = _dimensionMetadataHelper.GetEntityPathChildNodes(idWfClass, null);
            }
            else
            {
                var parent = new EntityPathNode(idNode, pathNodeType, nodePath, nodeDisplayPath, string.Empty);
                result = _dimensionMetadataHelper.GetEntityPathChildNodes(-1, parent);
            }

            return result;
        }
    }
}
