using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.Util.FeatureManager
{
    /// <summary>
    /// Applies feature database scripts and records their versions in BIZAGIINFO.
    /// </summary>
    internal static class DatabaseUtil
    {
        /// <summary>
        /// Reads an SQL script and extracts atomic commands (separated by GO directive) from the script.
        /// </summary>
        /// <returns>IEnumerable of commands.</returns>
        public static IEnumerable<string> ReadSqlScript(string scriptFile)
        {
            var list = new List<string>();

            using (var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(scriptFile))))
            {
                var buffer = new StringBuilder();
                
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only a line that is exactly "GO" splits commands; lowercase or padded forms
                    // are kept as SQL. Non-blank text after the last GO is added as a final
                    // command. For example "A\nGO\nB" yields "A\r\n" and "B\r\n".
                    if (line == "GO")
                    {
                        list.Add(buffer.ToString());
                        buffer.Clear();
                    }
                    else
                        buffer.AppendLine(line);
                }

                if (buffer.ToString().Trim().Length > 0)
                    list.Add(buffer.ToString());
            }
            return list;
        }
        
        public static void ExecuteSqlScript(IEnumerable<string> commands)
        {
            // This uses a separate provider, outside the transaction opened in
            // CheckDBBuildVersion, so the script commands are not rolled back together with the
            // version row.
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                foreach (var command in commands)
                {
                    dataProvider.RunQueryScalar(command);
                }
            }
        }
        
        /// <summary>
        /// Stores the key's version and runs the script only when the row is missing or its value
        /// differs, so an unchanged version never runs the script again.
        /// </summary>
        public static void CheckDBBuildVersion(string key, string value, string script)
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            try
            {
                dataProvider.BeginTransaction();
                var changed = false;

                //Check if BAINFO has the feature
                string query = $"SELECT BAVALUE FROM BIZAGIINFO WHERE BAINFO = '{key?.Replace("'", "''")}'";
                var result = dataProvider.RunQueryScalar(query);

                if (UtilCommons.IsNull(result))
                {
                    //If the key does not exist, insert key and value
                    query = "INSERT INTO BIZAGIINFO(BAINFO, BAVALUE) VALUES (@key, @value)";
                    // Parameter sizes are 20 for the key and 40 for the value.
                    dataProvider.AddParameter("@key", EDataType.VarChar, 20, key);
                    dataProvider.AddParameter("@value", EDataType.VarChar, 40, value);
                    dataProvider.RunQuery(query);

                    changed = true;
                }
                else if (result.ToString() != value)
                {
                    //If the key exists, update the value
                    query = "UPDATE BIZAGIINFO SET BAVALUE = @value WHERE BAINFO = @key";
                    dataProvider.AddParameter("@key", EDataType.VarChar, 20, key);
                    dataProvider.AddParameter("@value", EDataType.VarChar, 40, value);
                    dataProvider.RunQuery(query);
                    
                    changed = true;
                }

                if (changed)
                {
                    //Apply script
                    ExecuteSqlScript(ReadSqlScript(script));
                }
                
                dataProvider.Commit();
            }
            catch (Exception e)
            { 
                // On any failure the version change is rolled back and wrapped with the feature
                // key.
                dataProvider.Rollback(true);
                
                throw new ApplicationException($"Feature '{key}': Error applying DBBuild.", e);
            }
        }
    }
}
