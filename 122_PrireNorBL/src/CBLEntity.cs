using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using PrireNor.Defs;
using PrireNor.Defs.EntityManager;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.PAL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the entities: hands calls on to 035's entity manager, its scopes and
    /// upload storage; entity and form rows are read from the ENTITY, FORM and ATTRIB tables 035's SQL
    /// names. The legacy combos' favourites, for which the tree names no table, are kept in BAUSERFAVCACHE.
    /// </summary>
    public class CBLEntity : IBLEntity
    {
        public DataTable GetAllEntities()
        {
            return CEntityManagerMD.GetAllEntitiesInfo();
        }

        public DataTable GetAdministrableEntities()
        {
            // The entities an administrator edits (ENTITY.entAdministrable), as 035 lists them.
            return CEntityManagerMD.GetAllEntitiesInfo("entAdministrable", 1);
        }

        public DataTable GetEntityDataTable(int idEnt)
        {
            return BLData.Table("SELECT idEnt, entName, entDisplayName, entType, entSrc, entSurrogateKey, entDisplayAttrib, guidEnt, idParentEnt, idDisplayForm, idEditForm, idAddForm,"
                + " AllowDelete, entAdministrable, entContentType, dplyEnt FROM ENTITY WHERE idEnt = @idEnt", "@idEnt", idEnt);
        }

        public DataTable GetEntityForms(Guid guidForm)
        {
            return BLData.Table("SELECT idForm, guidForm, frmDisplayName, idEnt FROM FORM WHERE guidForm = @guidForm", "@guidForm", guidForm);
        }

        public DataTable GetAllEntitiesAdministrables()
        {
            return GetAdministrableEntities();
        }

        public void SaveFavoriteForUser(int idUser, int idRender, int idEnt, string sNewCache)
        {
            // The chosen values go first in the user's favourites of the render, without repeats.
            List<string> values = new List<string>();
            foreach (string value in ((sNewCache ?? string.Empty) + "," + FavoriteCache(idUser, idEnt, idRender)).Split(','))
            {
                if (value.Trim().Length > 0 && !values.Contains(value.Trim()))
                {
                    values.Add(value.Trim());
                }
            }
            BLData.Execute("DELETE FROM BAUSERFAVCACHE WHERE idUser = @idUser AND idEnt = @idEnt AND idRender = @idRender", "@idUser", idUser, "@idEnt", idEnt, "@idRender", idRender);
            BLData.Execute("INSERT INTO BAUSERFAVCACHE (idUser, idEnt, idRender, favCache) VALUES (@idUser, @idEnt, @idRender, @favCache)",
                "@idUser", idUser, "@idEnt", idEnt, "@idRender", idRender, "@favCache", string.Join(",", values));
        }

        public DataTable GetFavoriteData(int idEnt, string sField, string sValueField, string sTable, string sEntityKeyTable, string sBuscar, string sWhere, string sOrderText, string sDisableColumnName, long idScope)
        {
            // The entity's rows whose display column holds the searched text (the page's own filter and
            // order given as they come), without the disabled ones.
            string sql = "SELECT " + sValueField + ", " + sField + " FROM " + sTable + " WHERE " + sField + " LIKE @search " + sWhere;
            if (!string.IsNullOrEmpty(sDisableColumnName))
            {
                sql += " AND (" + sDisableColumnName + " IS NULL OR " + sDisableColumnName + " = 0)";
            }
            return BLData.Table(sql + " ORDER BY " + sOrderText, "@search", "%" + sBuscar + "%");
        }

        public DataSet GetJoinSearchData(int idDisplayAttrib, int idEntRelated, string sSearch)
        {
            // The related entity's rows whose display attribute holds the searched text.
            CEntity entity = CEntityManager.GetEntity(idEntRelated);
            string display = CEntityManagerMD.GetAttributeMD(idDisplayAttrib).Name;
            DataSet result = new DataSet();
            result.Tables.Add(entity.GetDataTable(display, null, null, display, entity.Attributes[display].Source + " LIKE '%" + (sSearch ?? string.Empty).Replace("'", "''") + "%'").Copy());
            return result;
        }

        public string SaveUploadedFile(byte[] FileBytes, string sFullFileName, bool bOverWrite)
        {
            // A generated document written to its path (042's letters); an existing file is kept unless overwritten.
            if (bOverWrite || !File.Exists(sFullFileName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sFullFileName));
                File.WriteAllBytes(sFullFileName, FileBytes);
            }
            return sFullFileName;
        }

        public void UpdateUploadAttrib(int idEnt, long idKey, int idAttrib, bool bValue)
        {
            // The flag attribute telling whether the entity row has an uploaded file (035).
            CEntity entity = CEntityManager.GetEntity(idEnt, idKey);
            entity.Attributes[CEntityManagerMD.GetAttributeMD(idAttrib).Name].Value = bValue;
            entity.Update();
        }

        public byte[] GetUploadedFileFromScope(long idScope, string xPath, string sFileName)
        {
            // The file among the scope's records at the XPath (035's scopes and upload storage).
            IScopeable scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(idScope);
            object records = ((IXPathable)scope).getXPath(xPath);
            foreach (object record in records is IEnumerable && !(records is string) ? (IEnumerable)records : new[] { records })
            {
                FileUploadRecord file = record as FileUploadRecord;
                if (file != null && file.getFileName() == sFileName)
                {
                    return Bytes(file.getData() ?? FileUploadDAFactory.getFileUploadDA(file.getIdContentType()).getContents(file));
                }
            }
            return null;
        }

        public byte[] GetUploadedFile(int idCase, string xPath, string sFileName, int idEnt, long surrogateKey)
        {
            FileUploadRecord file = UploadRecord(xPath, sFileName, idEnt, surrogateKey);
            return file == null ? null : Bytes(file.getData());
        }

        public void DeleteUploadedFile(int idCase, long idWorkitem, string xPath, string sFileName, int idEnt, long idKey)
        {
            FileUploadRecord file = UploadRecord(xPath, sFileName, idEnt, idKey);
            if (file != null)
            {
                FileUploadDAFactory.getFileUploadDA(file.getIdContentType()).removeUploadRecord(file);
            }
        }

        public string GetCDJSData(int idEntity, int idParentSurrogateKey, string sFilter, string sDisplayAttrib, long idScope)
        {
            // The child rows of the parent value as JSON ([{"id":..,"text":..}]) for the cascading lists.
            CEntity entity = CEntityManager.GetEntity(idEntity);
            DataTable rows = entity.GetDataTable(sDisplayAttrib, entity.ParentEntityAttribute, idParentSurrogateKey, sDisplayAttrib, sFilter ?? string.Empty);
            List<string> items = new List<string>();
            foreach (DataRow row in rows.Rows)
            {
                items.Add("{\"id\":\"" + HttpUtility.JavaScriptStringEncode(row[entity.SurrogateKey].ToString()) + "\",\"text\":\"" + HttpUtility.JavaScriptStringEncode(row[sDisplayAttrib].ToString()) + "\"}");
            }
            return "[" + string.Join(",", items) + "]";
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
            return GetComboDataTableUsingXPath(idEnt, sFilter, idDisplayAttrib, idScope, false, false);
        }

        public DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns)
        {
            return GetComboDataTableUsingXPath(idEnt, sFilter, idDisplayAttrib, idScope, bRetrieveAllColumns, false);
        }

        public DataTable GetComboDataTableUsingXPath(int idEnt, string sFilter, int? idDisplayAttrib, long idScope, bool bRetrieveAllColumns, bool bIgnoreDisplayAttrib)
        {
            // The combo's rows: the filter's relation paths ("Parent.id = 5") become the attributes' columns.
            CEntity entity = CEntityManager.GetEntity(idEnt);
            string filter = Regex.Replace(sFilter ?? string.Empty, @"\b(\w+)\.id\b", match => entity.Attributes[match.Groups[1].Value] != null ? ((CAttribute)entity.Attributes[match.Groups[1].Value]).Source : match.Value);
            string display = bIgnoreDisplayAttrib || !idDisplayAttrib.HasValue ? entity.DisplayAttrib : CEntityManagerMD.GetAttributeMD(idDisplayAttrib.Value).Name;
            return bRetrieveAllColumns ? entity.GetDataTable(null, null, null, display, filter) : entity.GetDataTable(display, null, null, display, filter);
        }

        public EntityMDTO GetEntityMetadata(int iIdEnt)
        {
            CEntity entity = CEntityManager.GetEntity(iIdEnt);
            return new EntityMDTO { IdEntity = entity.Id, Name = entity.Name, SurrogateKeyName = entity.SurrogateKey, DisplayAttribName = entity.DisplayAttrib, EntityType = entity.Type };
        }

        public string GetEntitySelfRecursionAttrib(int iIdEnt)
        {
            // The attribute relating the entity to itself (a tree); null when it has none.
            object name = BLData.Scalar("SELECT attribName FROM ATTRIB WHERE idEnt = @idEnt AND idEntRelated = @idEnt", "@idEnt", iIdEnt);
            return name == null || name == DBNull.Value ? null : name.ToString();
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

        /// <summary>The user's favourite values of a render, as a comma separated list (empty when none are saved).</summary>
        internal static string FavoriteCache(int idUser, int idEnt, int idRender)
        {
            object cache = BLData.Scalar("SELECT favCache FROM BAUSERFAVCACHE WHERE idUser = @idUser AND idEnt = @idEnt AND idRender = @idRender", "@idUser", idUser, "@idEnt", idEnt, "@idRender", idRender);
            return cache == null || cache == DBNull.Value ? string.Empty : cache.ToString();
        }

        /// <summary>
        /// The uploaded file of the entity row's attribute (the XPath's last step) with its contents,
        /// from 035's upload storage (database, disk, cloud or ECM by the attribute's content type).
        /// </summary>
        private static FileUploadRecord UploadRecord(string xPath, string fileName, int idEnt, long key)
        {
            string attribute = xPath.Substring(xPath.LastIndexOf('.') + 1);
            DataRow upload = BLData.Row("SELECT BAFILEUPLOAD.idFileUpload, ATTRIB.idContentType, ENTITY.entName FROM BAFILEUPLOAD"
                + " INNER JOIN ATTRIB ON ATTRIB.idAttrib = BAFILEUPLOAD.idAttrib INNER JOIN ENTITY ON ENTITY.idEnt = ATTRIB.idEnt"
                + " WHERE BAFILEUPLOAD.fuIdParent = @key AND ATTRIB.idEnt = @idEnt AND ATTRIB.attribName = @attribName AND BAFILEUPLOAD.fuFileName = @fileName",
                "@key", key, "@idEnt", idEnt, "@attribName", attribute, "@fileName", fileName);
            if (upload == null)
            {
                return null;
            }
            Guid? contentType = upload["idContentType"] == DBNull.Value ? (Guid?)null : new Guid(upload["idContentType"].ToString());
            return ((FileUploadDACommon)FileUploadDAFactory.getFileUploadDA(contentType)).GetFileUploadRecord(Convert.ToInt64(upload["idFileUpload"]), key, upload["entName"].ToString());
        }

        private static byte[] Bytes(sbyte[] data)
        {
            return data == null ? null : (byte[])(Array)data;
        }
    }
}
