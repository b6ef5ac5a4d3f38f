/*
 * Records which catalog ids involve which users, in a UserCatalogIndex database table or in one
 * JSON file per user holding a Cases array. Both paths first get user ids from the case JSON. They
 * find objects with Id "1" under UserInformationList.Details..Entity and read the SurrogateKey two
 * levels above each one. The database save inserts one row per user through the given provider;
 * the file save creates or extends each user's file. The integer-id query returns catalog ids from
 * the table, and the Guid overload throws.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.Archiving.QueryObjects;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Prirenor.Archiving.DA.Indexes
{
    class UserCatalogIndex : ICatalogIndex, IFileIndex
    {
        /// <summary>
        /// The {0} placeholder receives the integer user id, so user 42 maps to user_42.bix.
        /// </summary>
        public static string FileFormat = "user_{0}.bix";
        /// <summary>
        /// This is appended to ArchivingFolderPath by plain concatenation, so that path needs a
        /// trailing separator for the folder to land inside it.
        /// </summary>
        public static string IndexesPath = @"Indexes\";

        public void SaveReferences(IDataProvider catalogProvider, Guid idCatalog, string jsonCase)
        {
            foreach (var element in GetAffectedEntityUsers(jsonCase))
            {
                AddUserCatalogReference(catalogProvider, element, idCatalog);
            }
        }

        public List<Guid> Query(IDataProvider catalogProvider, int indexId)
        {
            return GetUserCatalogReferences(catalogProvider, indexId);
        }

        public List<Guid> Query(IDataProvider catalogProvider, Guid indexId)
        {
            throw new ArchivingException("UserCatalogIndex doesn't implement this method");
        }

        private static List<int> GetAffectedEntityUsers(string jsonCase)
        {
            List<int> ids = new List<int>();
            
            // The matches are the objects that carry an Id property whose string value equals "1",
            // ignoring case.
            var containers = Json.JsonUtil.SelectTokensArrayContaints(JObject.Parse(jsonCase), "$..UserInformationList.Details..Entity", "Id", "1");
            foreach (var item in containers)
            {
                var container = item as JObject;
                if (container != null)
                {
                    // Two levels above the matched object must be a JObject with a SurrogateKey
                    // that parses as an int, or this throws. Users matched twice are listed twice.
                    int userId = int.Parse((container.Parent.Parent as JObject).Property("SurrogateKey").Value.ToString());
                    ids.Add(userId);
                }
            }
            return ids;
        }

        private static void AddUserCatalogReference(IDataProvider catalogProvider, int idUser, Guid catalogId)
        {
            catalogProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            catalogProvider.AddParameter("@catalogId", EDataType.Guid, 16, catalogId);

            // One row is inserted for each (user, catalog) pair.
            catalogProvider.RunQueryScalar("INSERT INTO UserCatalogIndex (idUser, catalogId) VALUES (@idUser, @catalogId)");
        }

        private static List<Guid> GetUserCatalogReferences(IDataProvider catalogProvider, int idUser)
        {          
            catalogProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            using (var result = new DataSet())
            {
                catalogProvider.RunQuery("SELECT catalogId FROM UserCatalogIndex WHERE idUser = @idUser", "CATALOGIDLIST", false, result);
                var guidsList = new List<Guid>();
                foreach (DataRow item in result.Tables[0].Rows)
                {
                    // Each catalogId cell is turned back into a Guid through its string form.
                    guidsList.Add(new Guid(item["catalogId"].ToString()));
                }

                return guidsList;
            }
        }

        public void SaveReferences(Guid idCatalog, string jsonCase, Prirenor.Archiving.QueryObjects.IArchivingPersistenceObject configuration)
        {
            var affectedEntityUsers = GetAffectedEntityUsers(jsonCase);
            // The cast needs a file-based configuration; any other kind throws
            // InvalidCastException.
            var path = ((ArchivingPersistenceFile)configuration).ArchivingFolderPath + IndexesPath;
            foreach (var element in affectedEntityUsers)
            {
                string filename = string.Format(FileFormat, element);
                var fullPath = Path.Combine(path, filename);
                // A user's first case creates the file; later cases are appended to its Cases
                // array.
                if (!File.Exists(fullPath))
                {
                    SaveIndex(fullPath, idCatalog, configuration.TextEncoding);
                }
                else
                {
                    UpdateIndex(fullPath, idCatalog, configuration.TextEncoding);
                }
            }
        }

        private void UpdateIndex(string filePath, Guid idCatalog, Encoding encoding)
        {
            var existingJson = File.ReadAllText(filePath);
            var jObject = JObject.Parse(existingJson);
            ((JArray)jObject["Cases"]).Add(idCatalog.ToString());
            string uptadedString = jObject.ToString();
            // The whole file is rewritten with the updated JSON.
            FileUtil.SaveTextFile(filePath, uptadedString, encoding);
        }

        private void SaveIndex(string filePath, Guid idCatalog, Encoding encoding)
        {
            var jObject = new JObject();
            // A new file starts as an object whose Cases array holds just this id.
            var cases = new JArray(idCatalog.ToString());
            jObject.Add(new JProperty("Cases", cases));
            FileUtil.SaveTextFile(filePath, jObject.ToString(), encoding);
        }
    }
}
