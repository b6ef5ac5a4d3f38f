/*
 * Contract for managing administrable dimensions and the metadata needed to define them, such as
 * workflow classes, applications and entity path nodes.
 */
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    public interface IDimensionMetadataHelper
    {
        DimensionModel CreateAdministrableDimension(string name, string displayName, string description, int idWfClass, string srcEntityPath, int idUser);

        WfClassModel[] GetActiveWfClasses(EProcessType processType);

        List<DimensionModel> GetAllBusinessDimensions(int idUser);

        ApplicationModel GetApplication(int idApplication);
        
        /// <summary>
        /// Returns the child nodes under parentNode within the given workflow class.
        /// </summary>
        List<EntityPathNode> GetEntityPathChildNodes(int idWfClass, EntityPathNode parentNode);

        void RemoveAdministrableDimension(int idDimension);
        
        /// <summary>
        /// Takes the same fields as CreateAdministrableDimension plus the id of the dimension to
        /// change, and returns a dimension model.
        /// </summary>
        DimensionModel UpdateDimension(int id, string name, string displayName, string description, int idWfClass, string entityPath, int idUser);
    }
}
