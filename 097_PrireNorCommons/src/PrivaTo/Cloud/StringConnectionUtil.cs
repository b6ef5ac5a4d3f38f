/*
 * Turns a connection string that embeds its password in encrypted form into a plain SQL Server
 * connection string; input without a double quote comes back unchanged.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace PrivaTo.Cloud
{
    public class StringConnectionUtil
    {
        public string ConnectionFromDataSource(string dataSource)
        {
            var finalConnection = dataSource;

            // Splitting on quotes and then taking the text after "Encrypt_" turns
            // S=srv;C=db;P=True;U=usr"Encrypt_abc" into the settings text, "abc" as the encrypted
            // password, and an empty tail.
            var dataSourceParts = dataSource.Split('"').Select(dataSourcePart =>
            {
                var original = dataSourcePart.Split('_');

                if (original[0].Equals("Encrypt"))
                {
                    return original[1];
                }

                return original[0];
            }).ToList();

            if (dataSourceParts.Count() > 1)
            {
                // Values are taken by position, not by key name: server, catalog, persist flag,
                // user. Each part needs an '=', so a trailing ';' would make the indexing throw.
                var dataSourceCleaned = dataSourceParts[0].Split(';')
                    .Select(dataSourcePart => { return dataSourcePart.Split('=')[1]; }).ToList();

                var credentialsUtil = new CredentialUtil();

                var password = credentialsUtil.Decrypt(dataSourceParts[1]);

                var connectionBuilder = new SqlConnectionStringBuilder()
                {
                    DataSource = dataSourceCleaned[0],
                    InitialCatalog = dataSourceCleaned[1],
                    PersistSecurityInfo = Convert.ToBoolean(dataSourceCleaned[2]),
                    UserID = dataSourceCleaned[3],
                    Password = password
                };

                finalConnection = connectionBuilder.ConnectionString;
            }

            return finalConnection;
        }
    }
}
