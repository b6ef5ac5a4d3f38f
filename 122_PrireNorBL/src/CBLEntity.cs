using System;
using System.Data;
using PrireNor.Defs;
using PrireNor.Defs.EntityManager;
using PrireNor.EntityManager;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the entities: hands calls on to 035's entity manager.
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLEntity : IBLEntity
    {
        public DataTable GetAllEntities()
        {
            return CEntityManagerMD.GetAllEntitiesInfo();
        }

        public DataTable GetAdministrableEntities()
        {
            throw new NotImplementedException();
        }

        public DataTable GetEntityDataTable(int idEnt)
        {
            throw new NotImplementedException();
        }

        public DataTable GetEntityForms(Guid guidForm)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAllEntitiesAdministrables()
        {
            throw new NotImplementedException();
        }

        public void SaveFavoriteForUser(int idUser, int idRender, int idEnt, string sNewCache)
        {
            throw new NotImplementedException();
        }

        public DataTable GetFavoriteData(int idEnt, string sField, string sValueField, string sTable, string sEntityKeyTable, string sBuscar, string sWhere, string sOrderText, string sDisableColumnName, long idScope)
        {
            throw new NotImplementedException();
        }

        public DataSet GetJoinSearchData(int idDisplayAttrib, int idEntRelated, string sSearch)
        {
            throw new NotImplementedException();
        }

        public string SaveUploadedFile(byte[] FileBytes, string sFullFileName, bool bOverWrite)
        {
            throw new NotImplementedException();
        }

        public void UpdateUploadAttrib(int idEnt, long idKey, int idAttrib, bool bValue)
        {
            throw new NotImplementedException();
        }

        public byte[] GetUploadedFileFromScope(long idScope, string xPath, string sFileName)
        {
            throw new NotImplementedException();
        }

        public byte[] GetUploadedFile(int idCase, string xPath, string sFileName, int idEnt, long surrogateKey)
        {
            throw new NotImplementedException();
        }

        public void DeleteUploadedFile(int idCase, long idWorkitem, string xPath, string sFileName, int idEnt, long idKey)
        {
            throw new NotImplementedException();
        }

        public string GetCDJSData(int idEntity, int idParentSurrogateKey, string sFilter, string sDisplayAttrib, long idScope)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDataTable(int iIdEnt, string sDisplayAttrib, string sOrderAttrib)
        {
            return CEntityManager.GetEntity(iIdEnt).GetDataTable(sDisplayAttrib, sOrderAttrib);
        }

        public void loadAllEntitiesMetadata()
        {
            // Builds the metadata of every entity once (035 keeps it), so later requests find it ready.
            CEntityManagerMD.GetAllEntities();
        }

        public DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope)
        {
            throw new NotImplementedException();
        }

        public DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns)
        {
            throw new NotImplementedException();
        }

        public DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns, bool bIgnoreDisplayAttrib)
        {
            throw new NotImplementedException();
        }

        public EntityMDTO GetEntityMetadata(int iIdEnt)
        {
            throw new NotImplementedException();
        }

        public string GetEntitySelfRecursionAttrib(int iIdEnt)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDataTable(int iIdEnt, string displaycolumns, string orderAttrib, string filter)
        {
            return CEntityManager.GetEntity(iIdEnt).GetDataTable(displaycolumns, null, null, orderAttrib, filter);
        }

        /// <summary>A new instance of the entity from its business-key and other attribute values (055's InsertBusinessKeyAction); returns its surrogate key.</summary>
        public int AddEntity(int idEntity, System.Collections.Hashtable htLogicalKeys, System.Collections.Hashtable htBusinessValues)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            foreach (System.Collections.DictionaryEntry key in htLogicalKeys) entity.Attributes[(string)key.Key].Value = key.Value;
            foreach (System.Collections.DictionaryEntry value in htBusinessValues) entity.Attributes[(string)value.Key].Value = value.Value;
            return Convert.ToInt32(entity.Add());
        }

        public void Dispose()
        {
        }
    }
}
