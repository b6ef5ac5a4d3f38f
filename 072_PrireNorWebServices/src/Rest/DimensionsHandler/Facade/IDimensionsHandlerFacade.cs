/*
 * Defines the operations a dimensions handler calls: reading active workflow classes, listing,
 * creating, editing and deleting dimensions, and expanding entity-path nodes into their children.
 */
using System.Collections.Generic;

using PrireNor.Analysis.ClientFacade.PublicServices;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.DimensionsHandler.Facade
{
    public interface IDimensionsHandlerFacade
    {
        WfClassModel[] GetActiveWFClasses();
        List<DimensionModel> GetDimensions(ICredential credential);
        DimensionModel CreateAdministrableDimension(ICredential credential, string name, string displayName, string description, int idWfClass, string entityPath);
        /// <summary>
        /// Unlike create and edit, delete takes no credential, and the caller must say whether the
        /// dimension is administrable.
        /// </summary>
        void DeleteDimension(int id, bool isAdministrable);
        DimensionModel EditDimension(ICredential credential, int id, string name, string displayName, string description, int idWfClass, string entityPath);
        List<EntityPathNode> EntityPathChildNodesAction(string pathNodeType, int idNode, string nodeDisplayPath, string nodePath, int idWfClass);
    }
}
