/*
 * Reads and writes the BACacheSync table, a log of cache commands with rising idBACacheSync
 * values. A reader takes the highest id with GetLastId, then later calls GetLastOperations with
 * the last id it handled to read only the newer rows. Commands are written one at a time through
 * InsertCacheCommand, or as a batch through InsertCacheCommands. Each method opens its own data
 * provider on the key-generation database configuration and disposes it before returning.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;


namespace PrireNor.Cache
{
	/// <summary>
	/// Data access for the cache synchronization table.
	/// </summary>
	public class CCacheDA
	{
		public CCacheDA()
		{
		}

		#region Methods

		public DataTable GetLastOperations(int lastId)
		{
			using(IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration()))
			{
				// Strictly greater than, so the row with lastId is not returned again. Ascending
				// order lets a caller replay the commands in the order they were written.
				string queryString = "select * from BACacheSync WHERE idBACacheSync > @idBACacheSync order by idBACacheSync ASC";
				dataProvider.AddParameter("@idBACacheSync", EDataType.Int, 0, lastId);
				DataSet ds = dataProvider.RunQuery(queryString, "TABLE");
				return ds.Tables[0];
			}
		}

		public int GetLastId()
		{
			using(IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration()))
			{
				string queryString = "select MAX(idBACacheSync) from BACacheSync ";
				object ret = dataProvider.RunQueryScalar(queryString);
				// MAX over an empty table gives SQL NULL, which arrives as DBNull. That case and a
				// null result both return 0, so a reader starting from 0 reads every row.
				if (ret != null && ret != DBNull.Value)
					return Convert.ToInt32(ret);
				return 0;
			}
		}

		public void InsertCacheCommand(string command, string prefix, string key)
		{
			using(IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration()))
			{		
				StringBuilder sb1 = new StringBuilder();
				StringBuilder sb2 = new StringBuilder();

				// The column list and the VALUES list are built side by side, so a null prefix or
				// key leaves that column out of the statement. Example: command "X", prefix "P"
				// and key null give INSERT INTO BACacheSync (cscommand, csprefix) VALUES
				// (@cscommand, @csprefix).
				sb1.Append("INSERT INTO BACacheSync (cscommand");
				sb2.Append(" VALUES (@cscommand");
				dataProvider.AddParameter("@cscommand", EDataType.Text, 10, command);

				if (prefix != null)
				{
					sb1.Append(", csprefix");
					sb2.Append(", @csprefix");
					dataProvider.AddParameter("@csprefix", EDataType.Text, 50, prefix);
				}
				if (key != null)
				{
					sb1.Append(", cskey");
					sb2.Append(", @cskey");
					dataProvider.AddParameter("@cskey", EDataType.Text, 100, key);
				}

				sb1.Append(") ");
				sb2.Append(") ");

				// The two halves are joined only here, after both closing parentheses have been
				// added.
				dataProvider.RunQuery(sb1.ToString() + sb2.ToString());
			}
		}

		internal void InsertCacheCommands(string command, List<CachePrefixAndKey> items)
		{
			using(IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration()))
			{		
			    // The in-memory table carries only the three cs columns and no idBACacheSync
			    // column.
			    DataTable tableToInsert = new DataTable("BACacheSync");
 				DataColumn columnCommand = tableToInsert.Columns.Add("cscommand", typeof(string));
				DataColumn columnPrefix = tableToInsert.Columns.Add("csprefix", typeof(string));
				DataColumn columnKey = tableToInsert.Columns.Add("cskey", typeof(string));

				// BeginLoadData turns off notifications, index upkeep and constraint checks while
				// the rows are added. EndLoadData turns them back on before the bulk insert.
				tableToInsert.BeginLoadData();

				foreach (var cachePrefixAndKey in items)
				{
					DataRow row = tableToInsert.NewRow();

					row[columnCommand] = command;

					// A null prefix or key leaves the cell unset, so it stays DBNull. This matches
					// the column being left out in InsertCacheCommand.
					if (cachePrefixAndKey.Prefix != null)
					{
						row[columnPrefix] = cachePrefixAndKey.Prefix;
					}
					if (cachePrefixAndKey.Key != null)
					{
						row[columnKey] = cachePrefixAndKey.Key;
					}

					tableToInsert.Rows.Add(row);
				}

				tableToInsert.EndLoadData();

				dataProvider.ExecuteBulkInsert(tableToInsert, null);
			}
		}


		#endregion

	}
}
