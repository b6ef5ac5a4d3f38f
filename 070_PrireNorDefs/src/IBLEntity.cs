using System;
using System.Data;
using PrireNor.Defs.EntityManager;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLEntity : IDisposable
    {
        /// <summary>
        /// Returns every entity, while the administrable methods return a subset.
        /// </summary>
        DataTable GetAllEntities();

        DataTable GetAdministrableEntities();

        DataTable GetEntityDataTable(int idEnt);
        
        /// <summary>
        /// Get Forms for the entity.
        /// </summary>
        /// <param name="guidForm">Entity ID</param>
        /// <returns>Datatable with the entity's forms or null if the information was not found.</returns>
        DataTable GetEntityForms(Guid guidForm);

        #region Favorites

        /// <summary>
        /// Note that this sits apart from GetAdministrableEntities, which is a separate member with
        /// its own name.
        /// </summary>
        DataTable GetAllEntitiesAdministrables();
        /// <summary>
        /// sNewCache holds the favorite data that is saved for the given user.
        /// </summary>
        void SaveFavoriteForUser(int idUser, int idRender, int idEnt, string sNewCache);
        /// <summary>
        /// The filter, search and order values are strings, so callers must build them with care.
        /// </summary>
        DataTable GetFavoriteData(int idEnt, string sField, string sValueField, string sTable, string sEntityKeyTable, string sBuscar, string sWhere, string sOrderText, string sDisableColumnName, long idScope);
        /// <summary>
        /// Searches the related entity through the given display attribute.
        /// </summary>
        DataSet GetJoinSearchData(int idDisplayAttrib, int idEntRelated, string sSearch);

        #endregion

        #region Uploads

        /// <summary>
        /// bOverWrite decides whether an existing file at that name is replaced.
        /// </summary>
        string SaveUploadedFile(byte[] FileBytes, string sFullFileName, bool bOverWrite);
        /// <summary>
        /// Sets one upload attribute flag on the record identified by the entity and key.
        /// </summary>
        void UpdateUploadAttrib(int idEnt, long idKey, int idAttrib, bool bValue);
        /// <summary>
        /// Reads the file through the scope rather than through the case and entity key.
        /// </summary>
        byte[] GetUploadedFileFromScope(long idScope, string xPath, string sFileName);
        /// <summary>
        /// The file is found by case, XPath, file name, entity and surrogate key together.
        /// </summary>
        byte[] GetUploadedFile(int idCase, string xPath, string sFileName, int idEnt, long surrogateKey);
        /// <summary>
        /// Removes the file found by case, workitem, XPath, file name, entity and key.
        /// </summary>
        void DeleteUploadedFile(int idCase, long idWorkitem, string xPath, string sFileName, int idEnt, long idKey);

        #endregion

        #region CDJS
        /// <summary>
        /// Gets the jason data.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idParentSurrogateKey">The id parent surrogate key.</param>
        /// <param name="sFilter">The filter.</param>
        /// <param name="sDisplayAttrib">The display attrib.</param>
        /// <param name="idScope">The id scope.</param>
        string GetCDJSData(int idEntity, int idParentSurrogateKey, string sFilter, string sDisplayAttrib, long idScope);
        #endregion

        #region Otros

        /// <summary>
        /// Picks the display and sort attributes by name.
        /// </summary>
        DataTable GetDataTable(int iIdEnt, string sDisplayAttrib, string sOrderAttrib);

        /// <summary>
        /// Forces the reload of all entities metadata
        /// </summary>
        void loadAllEntitiesMetadata();

        /// <summary>
        /// Gets a data table from entity using workitem and case instance
        /// </summary>
        /// <param name="idEnt">Entity id</param>
        /// <param name="sFilter">Filter to apply</param>
        /// <returns>Data Table with the requested info</returns>	

        DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope);

        /// <summary>
        /// Gets a data table from entity using workitem and case instance
        /// </summary>
        /// <param name="idEnt">Entity id</param>
        /// <param name="sFilter">Filter to apply</param>
        /// <returns>Data Table with the requested info</returns>	
        DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns);

        /// <summary>
        /// Gets a data table from entity using workitem and case instance
        /// </summary>
        /// <param name="idEnt">Entity id</param>
        /// <param name="sFilter">Filter to apply</param>
        /// <returns>Data Table with the requested info</returns>	
        DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns, bool bIgnoreDisplayAttrib);

        /// <summary>
        /// Returns the metadata object for the given entity.
        /// </summary>
        EntityMDTO GetEntityMetadata(int iIdEnt);

        /// <summary>
        /// Returns the attribute through which the entity refers to itself.
        /// </summary>
        string GetEntitySelfRecursionAttrib(int iIdEnt);

        /// <summary>
        /// Overload that adds a filter and takes the display columns as a string.
        /// </summary>
        DataTable GetDataTable(int iIdEnt, string displaycolumns, string orderAttrib, string filter);

        #endregion
    }
}
