/*
 * Runs parameterized SQL for the business layer through DataAccess.Instance(). Every method takes
 * its parameters as one flat array of alternating names and values, such as Row(sql, "@id", 5,
 * "@name", "x"). Each one hands Add a callback that binds those pairs to the provider before the
 * statement runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using PrireNor.WFES.DA;

namespace PrireNor.BL
{
    /// <summary>
    /// The facades' own reads and writes, run through 017's <see cref="DataAccess"/> on 068's provider:
    /// every value goes in as a parameter, named in the SQL ("@name") and given here as name/value pairs.
    /// </summary>
    internal static class BLData
    {
        internal static DataTable Table(string sql, params object[] parameters)
        {
            // A null table from the data layer is replaced by an empty one named DATA, so callers
            // never receive null.
            return DataAccess.Instance().getFromDBAsDataTable(sql, "DATA", provider => Add(provider, parameters)) ?? new DataTable("DATA");
        }

        internal static DataRow Row(string sql, params object[] parameters)
        {
            DataTable table = Table(sql, parameters);
            // Only the first row is returned, or null when the query returns none.
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        internal static object Scalar(string sql, params object[] parameters)
        {
            return DataAccess.Instance().getFromDbAsScalar(sql, provider => Add(provider, parameters));
        }

        internal static int Int(string sql, params object[] parameters)
        {
            object value = Scalar(sql, parameters);
            // Null or DBNull gives 0, so the caller sees a missing value and a real zero alike.
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        internal static void Execute(string sql, params object[] parameters)
        {
            DataAccess.Instance().executeStatement(sql, provider => Add(provider, parameters));
        }

        /// <summary>Inserts a row and returns the identity the database gave it.</summary>
        internal static int Insert(string sql, string table, string identityColumn, params object[] parameters)
        {
            // Parameters are bound inside the same callback as RunInsertIdentity, so the insert
            // runs on the provider that holds them.
            return DataAccess.Instance().RunCustomQuery(provider =>
            {
                Add(provider, parameters);
                return provider.RunInsertIdentity(sql, new AppTableIdentity(table, identityColumn));
            });
        }

        /// <summary>"@prefix0, @prefix1, ..." for an IN list, with the pairs to pass beside the other parameters.</summary>
        internal static string InList<T>(string prefix, IEnumerable<T> values, List<object> parameters)
        {
            // Names come from the running count: prefix "id" with values 12 and 15 returns "@id0,
            // @id1" and appends "@id0", 12, "@id1", 15 to parameters. The prefix must not clash
            // with other parameter names in the statement.
            List<string> names = new List<string>();
            foreach (T value in values)
            {
                string name = "@" + prefix + names.Count;
                names.Add(name);
                parameters.Add(name);
                parameters.Add(value);
            }
            // An empty list returns NULL, so IN (NULL) stays valid SQL and matches no row.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }

        /// <summary>The integers of a comma separated list ("12,15,40").</summary>
        internal static List<int> Ids(string commaSeparated)
        {
            // Blank entries are dropped, so "12, 15,,40" gives 12, 15 and 40 and null gives an
            // empty list. A non-numeric entry throws FormatException from int.Parse.
            return (commaSeparated ?? string.Empty).Split(',').Select(id => id.Trim()).Where(id => id.Length > 0).Select(int.Parse).ToList();
        }

        private static void Add(IDataProvider provider, object[] parameters)
        {
            // Items are read in pairs, and a trailing name without a value is ignored.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                string name = (string)parameters[i];
                object value = parameters[i + 1];
                if (value == null || value == DBNull.Value)
                {
                    // Null and DBNull are sent as a nullable VarChar holding DBNull, whatever the
                    // column's type.
                    provider.AddParameter(name, EDataType.VarChar, 0, true, DBNull.Value);
                }
                else if (value is int)
                {
                    provider.AddParameter(name, EDataType.Int, 0, value);
                }
                else if (value is long)
                {
                    provider.AddParameter(name, EDataType.BigInt, 0, value);
                }
                else if (value is bool)
                {
                    provider.AddParameter(name, EDataType.Boolean, 0, value);
                }
                else if (value is Guid)
                {
                    provider.AddParameter(name, EDataType.Guid, 0, value);
                }
                else if (value is DateTime)
                {
                    provider.AddParameter(name, EDataType.DateTime, 0, value);
                }
                else if (value is byte[])
                {
                    provider.AddParameter(name, EDataType.Image, ((byte[])value).Length, value);
                }
                else
                {
                    // Any other type, strings included, is sent as VarChar of its ToString text,
                    // with that text's length as the size.
                    string text = value.ToString();
                    provider.AddParameter(name, EDataType.VarChar, text.Length, text);
                }
            }
        }
    }
}
