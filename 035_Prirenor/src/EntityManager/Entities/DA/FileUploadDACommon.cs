/*
 * Stores file upload records in the BAFILEUPLOAD table and reads them back: it inserts, updates
 * and deletes rows, maps query rows into FileUploadRecord and BAFileUpload objects, and finds a
 * file's contents. Every database method creates its own data provider from CDataServiceFactory
 * and adds parameters in the same order as the ? placeholders in its SQL, since the placeholders
 * are positional. getContents first checks the record's history log for a delete action, then for
 * a "data" change logged across the record's scope chain, and only then asks the subclass through
 * GetContentsFromRepository. getContentsFromDisk instead reads the file from a folder tree under
 * the configured UploadPath. The only shared state is the lazily resolved scope manager, used for
 * XPath lookups and for finding history logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Injection;
using Prirenor.Settings;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entities.DA
{
    public abstract class FileUploadDACommon : IFileUploadDA
    {
        /// <summary>
        /// Resolved once per instance through the service locator and shared by the scope-based
        /// GetFileUploadRecord overloads and the history log helpers.
        /// </summary>
        private readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        #region IFileUploadDA Members

        /// <summary>
        ///  Updates the BAFileUpload record with the ecm id an checkout for the BAFileUpload
        /// </summary>
        /// <param name="idFileUpload">BAFileUpload id</param>
        /// <param name="ecmId">ECM id</param>
        /// <param name="idWorkitem">workitem id </param>
        public void updateUploadRecord(long idFileUpload, string ecmId, long idWorkitem)
        {
            //Create a data base object
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            //Set the sql
            string sql = "UPDATE BAFILEUPLOAD SET ecmFileId = ?, idCheckoutWorkitem = ? WHERE idFileUpload = ? ";
            // Bound to the first placeholder; any change to the SQL column order must be mirrored
            // in the order of these AddParameter calls.
            provider.AddParameter("ecmFileId", EDataType.Text, 255, ecmId);

            // -1 means there is no checkout workitem, so the column is written as NULL; for
            // example updateUploadRecord(12, "abc", -1) sets ecmFileId to "abc" and clears
            // idCheckoutWorkitem.
            if (idWorkitem == -1)
                provider.AddParameter("idCheckoutWorkitem", EDataType.Int, 0, DBNull.Value);
            else
                provider.AddParameter("idCheckoutWorkitem", EDataType.Int, 0, idWorkitem);

            // Added last because the WHERE placeholder is the last ? in the statement.
            provider.AddParameter("idFileUpload", EDataType.Int, 8, idFileUpload);
            provider.RunQuery(sql);
        }
      
        /// <summary>
        /// Updates the BAFileUpload record with the ecm id 
        /// </summary>
        /// <param name="idFileUpload">BAFileUpload id</param>
        /// <param name="ecmId">ECM id</param>
        public void updateUploadRecord(long idFileUpload, string ecmId)
        {
            //Create a data base object
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            //Set the sql
            string sql = "UPDATE BAFILEUPLOAD SET ecmFileId = ? WHERE idFileUpload = ? ";
            // Unlike the three-argument overload, this leaves idCheckoutWorkitem as it is and only
            // changes the ECM id.
            provider.AddParameter("ecmFileId", EDataType.Text, 255, ecmId);
            provider.AddParameter("idFileUpload", EDataType.Int, 8, idFileUpload);
            provider.RunQuery(sql);
        }

        /// <summary>
        /// Rewrites every column of an existing row from the record and returns the integer
        /// reported by ExecuteQuery, where the other writers use RunQuery and return nothing.
        /// </summary>
        public int UpdateFileUploadRecord(FileUploadRecord fileRecord)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            var sql = "UPDATE BAFILEUPLOAD SET fuIdParent = ?, IDATTRIB = ?, fuFileName = ? , ecmFileId = ?, idCheckoutWorkitem = ? WHERE idFileUpload = ? ";
            // The parameter name need not match the column (fuIdParent); only its position among
            // the placeholders matters.
            provider.AddParameter("IDENTPARENT", EDataType.Int, 8, fileRecord.getParentEntity().getId());
            provider.AddParameter("IDATTRIB", EDataType.Int, 4, fileRecord.getIdAttrib());
            provider.AddParameter("fuFileName", EDataType.Text, 255, fileRecord.getFileName());

            // Both default to NULL, so a record that is not an ECMFileUploadRecord clears the ECM
            // id and the checkout workitem on the row.
            object ecmFileId = DBNull.Value;
            object idCheckoutWorkitem = DBNull.Value;

            // Only ECM records carry these values; a null ECM id or an empty nullable workitem
            // keeps the NULL default.
            if (fileRecord is ECMFileUploadRecord)
            {
                var record = (ECMFileUploadRecord) fileRecord;

                if (record.getEcmId() != null)
                    ecmFileId = record.getEcmId();
                    
                if (record.getIdCheckoutWorkitem().HasValue)
                    idCheckoutWorkitem = record.getIdCheckoutWorkitem();
            }
            provider.AddParameter("ecmFileId", EDataType.Text, 255, ecmFileId);
            provider.AddParameter("idCheckoutWorkitem", EDataType.Int, 0, idCheckoutWorkitem);
            // The id goes last to fill the WHERE placeholder.
            provider.AddParameter("idFileUpload", EDataType.Int, 8, fileRecord.getId());

            var result = provider.ExecuteQuery(sql);
            
            return result;
        }

        /// <summary>
        /// Save an uploadRecord into repository
        /// </summary>
        /// <param name="fileRecord"></param>
        public virtual void persistUploadRecord(FileUploadRecord fileRecord)
        {
            //Create a data base object
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            //Check if the upload record is deleted
            if (fileRecord.isDeleted())
            {
                //Check if isn't a temporal file
                if (fileRecord.getId() > 0)
                {
                    //Delete database record
                    provider.AddParameter("idFileUpload", fileRecord.getId());
                    // A positive id is the row's primary key, so the row is deleted by that key.
                    provider.RunQuery("DELETE FROM BAFILEUPLOAD WHERE idFileUpload = ?");
                }
                else
                {
                    //Delete database record by other condition
                    provider.AddParameter("fuIdParent", EDataType.Int, 8, fileRecord.getParentEntity().getId());
                    // An id of zero or less has no primary key to match, so every row with the
                    // same parent id, attribute id and file name is deleted instead.
                    provider.AddParameter("IDATTRIB", EDataType.Int, 4, fileRecord.getIdAttrib());
                    provider.AddParameter("fuFileName", EDataType.Text, 255, fileRecord.getFileName());
                    provider.RunQuery("DELETE FROM BAFILEUPLOAD WHERE fuIdParent = ? AND IDATTRIB = ? AND fuFileName = ?");
                }
                // A deleted record stops here; nothing is inserted or updated for it.
                return;
            }

            //Check if fileUploadRecord.data is null
            if (!(fileRecord is LetterUploadRecord) && fileRecord.getData() == null)
                return;

            // Records other than LetterUploadRecord that have no data have already returned
            // without writing; letter records continue even when their data is null.
            string sql;

            // A record not yet marked loaded gets an INSERT using the id it already holds (the
            // statement does not generate one); a loaded record gets an UPDATE by that id.
            if (!fileRecord.isLoaded())
            {
                //insert
                sql = "INSERT INTO BAFILEUPLOAD (idFileUpload, fuIdParent, IDATTRIB, fuFileName,ecmFileId,idCheckoutWorkitem)";
                // The tabs and spaces are only layout; the six placeholders take the six
                // parameters below in order.
                sql += " VALUES\t\t\t\t   (?,            ?,          ?,        ?,\t\t?,\t\t?)";

                provider.AddParameter("IDFILEUPLOAD", EDataType.Int, 8, fileRecord.getId());
                provider.AddParameter("IDENTPARENT", EDataType.Int, 8, fileRecord.getParentEntity().getId());
                provider.AddParameter("IDATTRIB", EDataType.Int, 4, fileRecord.getIdAttrib());
                provider.AddParameter("fuFileName", EDataType.Text, 255, fileRecord.getFileName() == null, fileRecord.getFileName());

                // Same NULL defaulting of the ECM id and checkout workitem as in
                // UpdateFileUploadRecord.
                object ecmFileId = DBNull.Value;
                object idCheckoutWorkitem = DBNull.Value;

                if (fileRecord is ECMFileUploadRecord)
                {
                    var record = (ECMFileUploadRecord) fileRecord;

                    if (record.getEcmId() != null)
                        ecmFileId = record.getEcmId();

                    if (record.getIdCheckoutWorkitem().HasValue)
                        idCheckoutWorkitem = record.getIdCheckoutWorkitem();
                }
                provider.AddParameter("ecmFileId", EDataType.Text, 255, ecmFileId);
                provider.AddParameter("idCheckoutWorkitem", EDataType.Int, 0, idCheckoutWorkitem);
                provider.RunQuery(sql);
            }
            else
            {
                //update
                sql = "UPDATE BAFILEUPLOAD SET fuIdParent = ?, IDATTRIB = ?, fuFileName = ? , ecmFileId = ?, idCheckoutWorkitem = ?";
                // The WHERE clause comes after the five SET placeholders, so the id parameter is
                // added last.
                sql += " WHERE idFileUpload = ?";
                provider.AddParameter("IDENTPARENT", EDataType.Int, 8, fileRecord.getParentEntity().getId());
                provider.AddParameter("IDATTRIB", EDataType.Int, 4, fileRecord.getIdAttrib());
                provider.AddParameter("fuFileName", EDataType.Text, 255, fileRecord.getFileName());

                object ecmFileId = DBNull.Value;
                object idCheckoutWorkitem = DBNull.Value;

                if (fileRecord is ECMFileUploadRecord)
                {
                    var record = (ECMFileUploadRecord) fileRecord;

                    if (record.getEcmId() != null)
                        ecmFileId = record.getEcmId();
                        
                    if (record.getIdCheckoutWorkitem().HasValue)
                        idCheckoutWorkitem = record.getIdCheckoutWorkitem();
                }

                provider.AddParameter("ecmFileId", EDataType.Text, 255, ecmFileId);
                provider.AddParameter("idCheckoutWorkitem", EDataType.Int, 0, idCheckoutWorkitem);

                provider.AddParameter("idFileUpload", EDataType.Int, 8, fileRecord.getId());
                provider.RunQuery(sql);
            }

        }

        /// <summary>
        /// Get a FileUpload from a DataRow
        /// </summary>
        /// <param name="drFileUpload"></param>
        /// <returns></returns>
        private BAFileUpload getFileUpload(DataRow drFileUpload)
        {
            // Maps one row of findBAFileUpload's query (every BAFILEUPLOAD column plus
            // ATTRIB.IDCONTENTTYPE) into a BAFileUpload.
            var result = new BAFileUpload();


            string ecmFileId = null;

            // Checked first because DBNull.ToString() yields an empty string; a NULL column
            // becomes a null ECM id instead.
            if (drFileUpload["ecmFileId"] != DBNull.Value)
                ecmFileId = drFileUpload["ecmFileId"].ToString();

            result.setEcmFileId(ecmFileId);
            result.setFileName(drFileUpload["fuFileName"].ToString());
            result.setIdAttrib(Convert.ToInt32(drFileUpload["IDATTRIB"]));
            // A non-NULL content type must be valid GUID text, or Guid.Parse throws.
            result.setIdContentType(drFileUpload["IDCONTENTTYPE"] != DBNull.Value ? Guid.Parse(drFileUpload["IDCONTENTTYPE"].ToString()) : (Guid?) null);

            long? idCheckoutWorkitem = null;
            // A NULL checkout workitem stays null; otherwise the value is converted through its
            // text form.
            if (drFileUpload["idCheckoutWorkitem"] != DBNull.Value)
                idCheckoutWorkitem = Convert.ToInt64(drFileUpload["idCheckoutWorkitem"].ToString());
                
            result.setIdCheckoutWorkitem(idCheckoutWorkitem);
            // Convert.ToInt64 throws on DBNull, so idFileUpload and fuIdParent must be non-NULL in
            // the row.
            result.setIdFileUpload(Convert.ToInt64(drFileUpload["idFileUpload"]));
            result.setIdParent(Convert.ToInt64(drFileUpload["fuIdParent"]));
            return result;
        }

        /// <summary>
        /// Get contents from repository
        /// </summary>
        /// <param name="fileRecord"></param>
        /// <returns></returns>
        protected abstract sbyte[] GetContentsFromRepository(FileUploadRecord fileRecord);

        /// <summary>
        /// Gets the content of a file from its physical path in disk
        /// </summary>
        /// <param name="fileRecord"></param>
        /// <returns></returns>
        public sbyte[] getContentsFromDisk(FileUploadRecord fileRecord)
        {
            // Create file suffix
            string sUploadPath = CSettingsFactory.Settings["UploadPath"];

            // Get full upload path
            sUploadPath = getFullPath(sUploadPath);
            // When the parent's final entity id is 0, the top entity id is looked up from the
            // parent's entity id; otherwise the final entity id is used directly.
            var topIdEntity = fileRecord.getParentEntity().GetIdFinalEntity() == 0?  CEntityDA.GetTopIdEntity(fileRecord.getParentEntity().getIdEnt()) : fileRecord.getParentEntity().GetIdFinalEntity();

            // The first attempt places the file under the top entity's folder.
            var path = GetFilePath(fileRecord, sUploadPath, topIdEntity);

            // File.Exists also returns false for a null path, so a rejected first path falls
            // through to the folder of the parent's own entity id as well.
            if (!File.Exists(path))
            {
                // This second path is returned even if the file is missing there; loadFile then
                // returns null.
                path = GetFilePath(fileRecord, sUploadPath, fileRecord.getParentEntity().getIdEnt());
            }

            // Null here means the file name escaped its folder in the second path.
            if (path == null)
                return null;

            // Load the file
            return loadFile(path);
        }

        private string GetFilePath(FileUploadRecord fileRecord, string sUploadPath, int idEnt)
        {
            string folder = sUploadPath + idEnt + "\\" + fileRecord.getParentEntity().getId()/1000 + "\\" + fileRecord.getParentEntity().getId() + "\\" + fileRecord.getIdAttrib() + "\\";
            string path = folder + fileRecord.getFileName();

            // The file must stay inside the folder of its record
            string fullFolder = Path.GetFullPath(folder);
            string fullPath = Path.GetFullPath(path);
            // GetFullPath resolves ".." segments, so a name like "..\x.pdf" resolves to
            // "...\12345\x.pdf", fails the prefix test and yields null; an empty name gives a path
            // equal to the folder and also yields null.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == fullFolder.Length)
                return null;

            return path;
        }

        /// <summary>
        /// Adjust the upload path to final directory for file record
        /// </summary>
        /// <param name="sUploadPath"></param>
        /// <returns></returns>
        private string getFullPath(string sUploadPath)
        {
            // Verify last character '\' , if not Add 
            if (sUploadPath.Length > 0)
                if (sUploadPath.Substring(sUploadPath.Length - 1) != System.IO.Path.DirectorySeparatorChar.ToString())
                    sUploadPath = sUploadPath + System.IO.Path.DirectorySeparatorChar.ToString();

            return sUploadPath;
        }


        /// <summary>
        /// Loads a file content from its physical path
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private sbyte[] loadFile(string fileName)
        {
            // Only IOException is caught, which covers missing files and directories; other
            // failures such as UnauthorizedAccessException still propagate.
            try
            {
                byte[] fileContent = File.ReadAllBytes(fileName);
                var values = new sbyte[fileContent.Length];
                // BlockCopy copies the raw bytes, so values above 127 turn negative; byte 200
                // becomes sbyte -56.
                Buffer.BlockCopy(fileContent, 0, values, 0, fileContent.Length);
                return values;
            }
            catch (IOException)
            {
                //if the file is not found does not exist or cant be read
                //return a null
                return null;
            }
        }

        /// <summary>
        /// Recover a file upload record
        /// </summary>
        /// <param name="parentEntity"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        protected virtual FileUploadRecord createFileUploadRecord(BaseEntity parentEntity, DataRow row)
        {
            // Builds a LetterUploadRecord for letter attributes and a plain FileUploadRecord
            // otherwise, then fills the common fields from the row.
            FileUploadRecord uploadRec;

            //Build information
            if (Convert.ToInt32(row["ATTRIBTYPE"]) == (int) EAttributeType.Letter)
            {
                IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                uploadRec = new LetterUploadRecord();
                // Table, column and key names come from the ENTSRC, ATTRIBSRC and ENTSURROGATEKEY
                // values in the row; with "X", "T" and "K" the query is "SELECT X FROM T WHERE K =
                // ?", and only the parent id is a parameter.
                string idWorkFlowSQL = "SELECT " + row["ATTRIBSRC"].ToString() + " FROM " + row["ENTSRC"].ToString() +
                                       " WHERE " + row["ENTSURROGATEKEY"].ToString() + " = ?";
                provider.AddParameter("fuIdParent", EDataType.Int, 8, (parentEntity).getId());
                object val = provider.RunQueryScalar(idWorkFlowSQL);
                // A NULL column comes back as DBNull, whose text is empty, so the template id is
                // left unset.
                if (val.ToString().Length > 0)
                    ((LetterUploadRecord) uploadRec).setIdTemplate(Convert.ToInt32(val.ToString()));
            }
            else uploadRec = new FileUploadRecord();
            uploadRec.setFileName(row["fuFileName"].ToString());
            uploadRec.setId(Convert.ToInt64(row["IDFILEUPLOAD"]));
            uploadRec.setIdAttrib(Convert.ToInt32(row["IDATTRIB"]));
            // A NULL content type becomes null; other values must be valid GUID text.
            uploadRec.setIdContentType(row["IDCONTENTTYPE"] != DBNull.Value ? Guid.Parse(row["IDCONTENTTYPE"].ToString()) : (Guid?) null);
            //The structure for this upload record
            uploadRec.setParentEntity(parentEntity);
            // Marking the record loaded makes a later persistUploadRecord call issue an UPDATE
            // rather than an INSERT.
            uploadRec.setLoaded(true);
            return uploadRec;
        }

        /// <summary>
        /// Finds an specific file information BAFILEUPLOAD table
        /// </summary>
        /// <param name="idFileUpload"></param>
        /// <returns></returns>
        public BAFileUpload findBAFileUpload(long idFileUpload)
        {
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sql = "SELECT BAFILEUPLOAD.*,ATTRIB.IDCONTENTTYPE FROM BAFILEUPLOAD INNER JOIN ATTRIB ON BAFILEUPLOAD.IDATTRIB = ATTRIB.IDATTRIB WHERE IDFILEUPLOAD = ?";
            provider.AddParameter("IDFILEUPLOAD", EDataType.Int, 8, idFileUpload);
            // The result table is named "BAFILELOAD" in the RunQuery call and looked up by that
            // same name.
            IEnumerator iterator = provider.RunQuery(sql, "BAFILELOAD").Tables["BAFILELOAD"].Rows.GetEnumerator();
            BAFileUpload fileUpload = null;
            // Only the first row is mapped; with no rows the method returns null, which
            // GetFileUploadRecord uses as an existence check.
            while (iterator.MoveNext())
            {
                var row = (DataRow) iterator.Current;
                fileUpload = getFileUpload(row);
                break;
            }
            return fileUpload;
        }

        /// <summary>
        /// Recuperate a UploadRecord from database or complements
        /// </summary>
        /// <returns></returns>
        public ArrayList recoverUploadRecord(BaseEntity parentEntity, int idAttrib)
        {
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            // The joins supply ATTRIBTYPE, ATTRIBSRC, ENTSRC, ENTSURROGATEKEY and IDCONTENTTYPE,
            // which createFileUploadRecord needs to choose the record type and read letter
            // templates.
            string sql =
                    "SELECT bafileupload.idfileupload, bafileupload.idattrib, bafileupload.fufilename, bafileupload.ecmFileId, bafileupload.idCheckoutWorkitem, attrib.attribsrc, attrib.attribtype" +
                    ", entity.entsrc, entity.entsurrogatekey, attrib.idcontenttype FROM bafileupload" +
                    " INNER JOIN attrib ON bafileupload.idattrib = attrib.idattrib" +
                    " INNER JOIN entity ON attrib.ident = entity.ident" +
                    " WHERE fuidparent = ? AND attrib.idattrib = ?";

            provider.AddParameter("fuIdParent", EDataType.Int, 8, (parentEntity).getId());
            provider.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);


            IEnumerator rows = provider.RunQuery(sql, "BAFILELOAD").Tables["BAFILELOAD"].Rows.GetEnumerator();
            // Holds one record per matching row; the list is empty when the parent has no uploads
            // for the attribute.
            var vctAttributes = new ArrayList();
            while (rows.MoveNext())
            {
                var row = (DataRow) rows.Current;

                // Create a fileUpload record
                var uploadRecord = createFileUploadRecord(parentEntity, row);
                vctAttributes.Add(uploadRecord);
            }
            //Return file ids
            return vctAttributes;
        }

        public FileUploadRecord recoverUploadRecordById(BaseEntity parentEntity, long idFileUploadRecord)
        {
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sql =
                    "SELECT bafileupload.idfileupload, bafileupload.idattrib, bafileupload.fufilename, bafileupload.ecmFileId, bafileupload.idCheckoutWorkitem, attrib.attribsrc, attrib.attribtype" +
                    ", entity.entsrc, entity.entsurrogatekey, attrib.idcontenttype FROM bafileupload" +
                    " INNER JOIN attrib ON bafileupload.idattrib = attrib.idattrib" +
                    " INNER JOIN entity ON attrib.ident = entity.ident" +
                    " WHERE idFileUpload = ?";
            provider.AddParameter("idFileUpload", EDataType.Int, 8, idFileUploadRecord);

            // Rows[0] throws when no row matches, so callers check existence first, as
            // GetFileUploadRecord(long, long, string) does through findBAFileUpload.
            var row = provider.RunQuery(sql, "BAFILELOAD").Tables["BAFILELOAD"].Rows[0];
            return createFileUploadRecord(parentEntity, row);
        }


        public FileUploadRecord GetFileUploadRecord(FileUploadInfo fileUploadInfo)
        {
            // The scope is looked up before the id check, even when the method then returns null.
            IScopeable scope = _scopeManager.getScope(fileUploadInfo.IdScope);
            ECMFileUploadRecord fileUpload = null;
            // Without an upload id no XPath is evaluated and null is returned.
            if (fileUploadInfo.IdFileUpload != null)
            {
                // The id is appended as an XPath filter; FullXPath "/a/files" with id 42 gives
                // "/a/files[id=42]".
                string path = fileUploadInfo.FullXPath + string.Format("[id={0}]", fileUploadInfo.IdFileUpload);
                // The scope must implement IXPathable, and the node found must be an
                // ECMFileUploadRecord, or the casts throw.
                fileUpload = (ECMFileUploadRecord) ((IXPathable) scope).getXPath(path);
            }
            return fileUpload;
        }

        public FileUploadRecord GetFileUploadRecord(long fileUploadId, long parentEntityId, string parentEntityName)
        {
            // Returns null when no BAFILEUPLOAD row exists, which keeps recoverUploadRecordById
            // from indexing an empty table.
            if (findBAFileUpload(fileUploadId) != null)
            {
                // Create a fileUpload record
                var structure = (BaseEntity) BAPropertyUtils.createEntityInstance(parentEntityName, parentEntityId);
                var fileUploadRecord = recoverUploadRecordById(structure, fileUploadId);

                // Set contents of the file uploaded doing a query to BAFILEUPLOAD table
                fileUploadRecord.setData(getContents(fileUploadRecord));
                return fileUploadRecord;
            }
            return null;
        }

        public FileUploadRecord GetFileUploadRecord(long idScope, string fullXpath, long fileUploadId)
        {
            IScopeable scope = _scopeManager.getScope(idScope);
            var path = fullXpath + string.Format("[id={0}]", fileUploadId);
            // Unlike the FileUploadInfo overload there is no null id to check, so the XPath lookup
            // always runs.
            return (ECMFileUploadRecord) ((IXPathable) scope).getXPath(path);
        }

        /// <summary>
        /// Returns 0 when the attribute has no ENTITY/ATTRIB row or when the template column is
        /// NULL.
        /// </summary>
        public int getLetterUploadIdTemplate(BaseEntity parentEntity, int idAttrib)
        {
            int idtemplate = 0;
            IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sql =
                    "SELECT ENTITY.ENTSRC, ENTITY.ENTSURROGATEKEY, ATTRIB.ATTRIBSRC FROM ENTITY INNER JOIN ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT WHERE ATTRIB.IDATTRIB = ?";
            provider.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);
            DataTable dtResult = provider.RunQuery(sql, "ATTRIB").Tables["ATTRIB"];
            if (dtResult.Rows.Count > 0)
            {
                DataRow row = dtResult.Rows[0];
                string entsrc = row["ENTSRC"].ToString();
                string entsurrogatekey = row["ENTSURROGATEKEY"].ToString();
                string attribsrc = row["ATTRIBSRC"].ToString();

                // Same dynamic query as in createFileUploadRecord, built from the metadata names
                // read above.
                sql = "SELECT " + attribsrc + " FROM " + entsrc + " WHERE " + entsurrogatekey + " = ?";
                provider.AddParameter("fuIdParent", EDataType.Int, 8, (parentEntity).getId());
                object idtemplateobj = provider.RunQueryScalar(sql);
                // Both a null result and DBNull count as no template; any other value must parse
                // as an int or int.Parse throws.
                if ((idtemplateobj != null) && (idtemplateobj != DBNull.Value))
                {
                    idtemplate = int.Parse(idtemplateobj.ToString());
                }
            }
            return idtemplate;
        }

        /// <summary> Returns the file content </summary>
        /// <param name="fileRecord"></param>
        /// <returns></returns>
        public virtual sbyte[] getContents(FileUploadRecord fileRecord)
        {
            sbyte[] contents = null;
            long idFile = fileRecord.getId();

            // A history log whose last matching action deletes this id means the file is treated
            // as removed, and null is returned.
            var existsRemovedAction = ApplyActions(fileRecord, idFile);

            if (existsRemovedAction)
                return null;

            // Logged contents take priority; the subclass repository is asked only when the log
            // yields nothing.
            contents = getContentsFromLog(fileRecord);

            if (contents == null)
                contents = GetContentsFromRepository(fileRecord);

            return contents;
        }

        /// <summary>
        /// Returns true when the last matching action for idFile is a DeleteRelationEntityAction; a
        /// later SetXPathEntityAction on the same key resets it, so delete-then-set gives false and
        /// set-then-delete gives true.
        /// </summary>
        protected static bool ApplyActions(FileUploadRecord fileRecord, long idFile)
        {
            var exists = false;

            // With no history log there is nothing to apply and the result is false.
            if(fileRecord.getHistoryLog() != null)
            {
                foreach (var scopeAction in fileRecord.getHistoryLog().getActions())
                {
                    if (scopeAction is DeleteRelationEntityAction)
                    {
                        if (((DeleteRelationEntityAction)scopeAction).getEntityPkDeleted() == idFile)
                        {
                            exists = true;
                        }
                    }
                    else if (scopeAction is SetXPathEntityAction)
                    {
                        if (((SetXPathEntityAction)scopeAction).getEntityPrimaryKey() == idFile)
                        {
                            exists = false;
                        }
                    }
                }
            }

            return exists;
        }

        /// <summary>
        /// Scans the gathered actions for AttributeAction entries named "data" (case-sensitive); a
        /// later match overwrites an earlier one, and null is returned when nothing matches.
        /// </summary>
        protected sbyte[] getContentsFromLog(FileUploadRecord fileRecord)
        {
            sbyte[] contents = null;
            IHistoryLog logWork = fileRecord.getHistoryLog();
            if(logWork != null)
            {
                var fileUploadActions = GetAllFileUploadActions(fileRecord, logWork);
                foreach (var scopeAction in fileUploadActions)
                {
                    if (scopeAction is AttributeAction)
                    {
                        AttributeAction action = (AttributeAction)scopeAction;
                        if (action.getAttributeName().Equals("data"))
                        {
                            // A null new value means the content is not held in the action, so it
                            // is fetched through HistoryLogManager.findFileUploadLog.
                            if (action.getNewValue() == null)
                                contents = HistoryLogManager.findFileUploadLog((IFileUploadRecord)fileRecord);
                            else
                            {
                                contents = (sbyte[])action.getNewValue();
                                // Marks the record so callers know its data came from the history
                                // log.
                                fileRecord.DataSource = StorageSource.History;
                            }
                        }
                    }
                }
            }
            return contents;
        }

        private List<IScopeAction> GetAllFileUploadActions(FileUploadRecord fileRecord, IHistoryLog historyLog)
        {
            // Filled by LoadActionsFromParentScope with one log per scope in the chain.
            var histLogs = new ArrayList();
            var allActions = new List<IScopeAction>();
            var idScope = historyLog.getIdScope();
            // When the log's scope still exists, actions from its whole scope chain are used;
            // otherwise only the record's own log is read.
            if (_scopeManager.existScope(idScope))
            {
                allActions.AddRange(LoadActionsFromParentScope(fileRecord, histLogs, idScope));
            }
            else
            {
                // Only actions for this record's class name and id are taken.
                allActions.AddRange(historyLog.getEntityActions(fileRecord.getClassName(), fileRecord.getId()));
            }
            return allActions;
        }

        private List<IScopeAction> LoadActionsFromParentScope(FileUploadRecord fileRecord, ArrayList histLogs, long idScope)
        {
            var allActions = new List<IScopeAction>();
            IScopeable scope = _scopeManager.getScope(idScope);
            // Walks from the log's scope up through ParentScope until the root is reached.
            do
            {
                IHistoryLog logWork = HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType);
                // Inserting at the front orders the logs root first; a chain C, B, A (root)
                // becomes [A, B, C], so inner-scope actions come last and win in
                // getContentsFromLog.
                histLogs.Insert(0, logWork);
                scope = scope.ParentScope;

            } while (scope != null);


            foreach (HistoryLog histLog in histLogs)
            {
                // Each scope contributes only the actions for this record's class name and id.
                allActions.AddRange(histLog.getEntityActions(fileRecord.getClassName(), fileRecord.getId()));
            }
            return allActions;
        }

        public virtual FileUploadRecord createFileUploadInstance()
        {
            // Subclasses can override this to return their own record type.
            return new FileUploadRecord();
        }

        /// <summary>
        /// Removes the specified uploadRecord of the database
        /// </summary>
        /// <param name="fileRecord">FileUploadRecord</param>
        public virtual void removeUploadRecord(FileUploadRecord fileRecord)
        {
            // Goes through persistUploadRecord, so a row is deleted only when the record reports
            // isDeleted(); otherwise the call inserts or updates like a save.
            persistUploadRecord(fileRecord);
        }

        protected static bool IsScopeEnabled()
        {
            // Reads the "ScopeEnabled" entry from the "SPE" region of the operation cache.
            object enable = CCacheManager.OperationCache.GetData("SPE", "ScopeEnabled");
            bool result = false;
            // True only when a cached value exists and its text parses as true (bool.TryParse
            // ignores case); a missing or unparsable value gives false.
            return enable != null && (bool.TryParse(enable.ToString(), out result) && result);
        }

        public abstract sbyte[] GetContentById(Guid fileId);

        /// <summary>
        /// The base implementation does nothing; subclasses may override it to rename a stored
        /// file.
        /// </summary>
        public virtual void ChangeFileNameOnDisk(FileUploadRecord fileRecord, string newFileName)
        {}

        public abstract void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal);

        public abstract void DeleteFile(Guid fileId);

        #endregion
    }
}
