/*
 * Stores uploaded file contents in the database: BAFILECONT rows keyed by upload id for entity
 * attachments, and ADHOCFILECONTENT rows keyed by GUID for live process files. persistUploadRecord
 * lets the base class persist the record, then inserts or updates its content depending on the
 * loaded flag, and marks the record loaded and unmodified. GetContentsFromRepository reads the
 * content back and tags the record's source as the database. Ad hoc files are inserted while
 * temporal and later only flagged as persisted or deleted, never rewritten or removed.
 * FileUploadDABuilder returns this class for the DATABASE type.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.PAL.Util;

namespace PrireNor.EntityManager.Entities.DA
{
    public class FileUploadDASQL : FileUploadDACommon
    {
        /// <summary>
        /// Saves the upload file record to the database.
        /// </summary>
        /// <param name="fileRecord">The file record.</param>
        public override void persistUploadRecord(FileUploadRecord fileRecord)
        {
            // Use new data provider to avoid problems with the streaming of AsyncOperations
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            // For a deleted record, the content rows are removed first, and then the base class
            // handles the record itself.
            if (fileRecord.isDeleted())
            {
                dataProvider.AddParameter("IDFILEUPLOAD", (int)fileRecord.getId());
                dataProvider.RunQuery("DELETE FROM BAFILECONT WHERE IDFILEUPLOAD = ?");
                base.persistUploadRecord(fileRecord);
                return;
            }

            // First store the information
            base.persistUploadRecord(fileRecord);

            // Store file content on database            
            if (!fileRecord.isLoaded())
            {
                // A record that is not yet loaded has no content row, so a new BAFILECONT key is
                // taken and a row is inserted.
                var key = Convert.ToInt32(BAKeyGenerator.getKey("BAFILECONT"));

                var query =
                    "INSERT INTO BAFILECONT (IDFILECONT, IDFILEUPLOAD, fcCONTENT) VALUES\t\t\t\t  (?           ,?            ,?)";

                dataProvider.AddParameter("IDFILECONT", EDataType.Int, 4, key);
                dataProvider.AddParameter("IDFILEUPLOAD", EDataType.Int, 4, (int)fileRecord.getId());

                // Null or empty data is stored as a null content value, not as a zero-length blob.
                if (fileRecord.getData() != null && fileRecord.getData().Length > 0)
                {
                    // BlockCopy keeps the bit pattern of each element, so sbyte -1 is stored as
                    // byte 255.
                    var data = new byte[fileRecord.getData().Length];
                    Buffer.BlockCopy(fileRecord.getData(), 0, data, 0, fileRecord.getData().Length);
                    dataProvider.AddParameter("fcCONTENT", EDataType.Image, data.Length, data);
                }
                else
                {
                    dataProvider.AddParameter("fcCONTENT", EDataType.Image, 0, true, null);
                }

                dataProvider.RunQuery(query);
                // After the insert, the record counts as loaded, so its next save takes the UPDATE
                // branch instead of inserting a second row.
                fileRecord.setLoaded(true);
                fileRecord.setModified(false);
            }
            else
            {
                // A loaded record already has its content row, so only the blob is replaced,
                // matched by upload id.
                var query = "UPDATE BAFILECONT SET fcCONTENT = ? WHERE IDFILEUPLOAD = ?";

                if (fileRecord.getData() != null && fileRecord.getData().Length > 0)
                {
                    var data = new byte[fileRecord.getData().Length];
                    Buffer.BlockCopy(fileRecord.getData(), 0, data, 0, fileRecord.getData().Length);
                    dataProvider.AddParameter("fcCONTENT", EDataType.Image, data.Length, data);
                }
                else
                {
                    dataProvider.AddParameter("fcCONTENT", EDataType.Image, 0, true, null);
                }

                // Parameters are positional, so the id is added after the content to match the
                // order of the ? markers.
                dataProvider.AddParameter("IDFILEUPLOAD", EDataType.Int, 4, (int)fileRecord.getId());
                dataProvider.RunQuery(query);
                fileRecord.setLoaded(true);
                fileRecord.setModified(false);
            }
        }

        /// <summary>
        /// Gets the contents from repository.
        /// </summary>
        /// <param name="fileRecord">The file's record.</param>
        /// <returns>Contents from repository.</returns>
        protected override sbyte[] GetContentsFromRepository(FileUploadRecord fileRecord)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                provider.AddParameter("IDFILEUPLOAD", (int)fileRecord.getId());
                string query = "SELECT * FROM BAFILECONT WHERE IDFILEUPLOAD = ?";

                sbyte[] data;
                using (DataTable result = provider.RunQuery(query, "TABLE").Tables["TABLE"])
                {
                    // No content row gives null; a row whose content is DBNull gives an empty
                    // array instead.
                    if (result.Rows.Count == 0)
                    {
                        return null;
                    }

                    var contentValue = result.Rows[0]["fcCONTENT"];
                    var contentFile = Convert.IsDBNull(contentValue) ? new sbyte[0] : (sbyte[])contentValue;
                    data = new sbyte[contentFile.Length];
                    Buffer.BlockCopy(contentFile, 0, data, 0, contentFile.Length);
                }

                // The source tag lets FileUploadDAFile tell that this content did not come from
                // its own disk store.
                fileRecord.DataSource = PrireNor.PAL.StorageSource.Database;
                return data;
            }
        }

        /// <summary>
        /// Gets the content by id.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <returns>Content of the file.</returns>
        public override sbyte[] GetContentById(Guid fileId)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            provider.AddParameter("@fileGuid", EDataType.Guid, 0, fileId);
            var query = "SELECT fileContent FROM ADHOCFILECONTENT WHERE fileGuid = @fileGuid";
            var content = provider.RunQueryScalar(query);

            // Both a missing row and a null column give null.
            if (content == null || content == DBNull.Value)
            {
                return null;
            }

            var contentFile = (sbyte[])content;
            var data = new sbyte[contentFile.Length];
            Buffer.BlockCopy(contentFile, 0, data, 0, contentFile.Length);
            return data;
        }

        /// <summary>
        /// Persists the content file.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="isTemporal">Indicates if the file is temporal.</param>
        /// <param name="content">Content of the file.</param>
        public override void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            provider.AddParameter("@fileGuid", EDataType.Guid, 0, fileId);

            if (content != null)
            {
                var data = new byte[content.Length];
                Buffer.BlockCopy(content, 0, data, 0, content.Length);
                provider.AddParameter("@data", EDataType.Image, data.Length, data);
            }

            // A temporal file is inserted with its content. Making it permanent only sets the
            // persisted flag, so the content passed in is not written on that path.
            var query = isTemporal ? "INSERT INTO ADHOCFILECONTENT (fileGuid, fileContent) VALUES (@fileGuid, @data)" : "UPDATE ADHOCFILECONTENT SET persisted = 1 WHERE fileGuid = @fileGuid";

            provider.RunQueryScalar(query);
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        public override void DeleteFile(Guid fileId)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            provider.AddParameter("@fileGuid", EDataType.Guid, 0, fileId);
            // Deletion is a flag update; the row and its content stay in the table.
            provider.RunQueryScalar("UPDATE ADHOCFILECONTENT SET deleted = 1 WHERE fileGuid = @fileGuid");
        }
    }
}
