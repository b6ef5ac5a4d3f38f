/*
 * Reads an XML description of tables, builds table, column and constraint script objects from it,
 * and runs their scripts against a target configuration through ExecuteSingleQuery from
 * ExtractBase. LoadSchema must run first, because every other step reads _tables. CreateSchema
 * creates each table with its primary-key, foreign-key and check constraints.
 * CreateRelationWithDataStore creates one join table per DataStoreRelation relationship and queues
 * the INSERT ... SELECT that fills it. ExecuteFullExtract runs each table's full-extract script
 * file and then those queued inserts, so it relies on CreateRelationWithDataStore having run to
 * fill _genericExtract.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Prirenor.DataStore.Extract;
using Prirenor.DA;

namespace Prirenor.DataStore.ExtendData
{
	class ExtendData: ExtractBase, IExtendData
	{
		/// <summary>
		/// Deserialized root of the XML schema file; null until LoadSchema succeeds.
		/// </summary>
		private Tables _tables;

		private List<ITable> _tableList;
		/// <summary>
		/// Join tables built by CreateIntermediateTable, one per DataStoreRelation relationship,
		/// appended in step with the matching fill query in _genericExtract.
		/// </summary>
		private List<ITable> _joinTableList;
		/// <summary>
		/// Insert queries that fill the join tables; rebuilt on each CreateRelationWithDataStore
		/// call and read by ExecuteFullExtract.
		/// </summary>
		private List<IGenericExtractData> _genericExtract;

		/// <summary>
		/// Prefix of every join table name, used both when the table is created and in the INSERT
		/// that fills it, so the two names stay equal.
		/// </summary>
		private const string IntermediatePrefix = "Int";

		/// <summary>
		/// Rebuilds _tableList from scratch on each call, so repeated CreateSchema calls do not
		/// accumulate tables; columns and constraints are gathered per table in the XML column
		/// order.
		/// </summary>
		private void CreateTables() {
			_tableList = new List<ITable>();
			foreach(var table in _tables.Table) {
				ITable tableEx = new Table();
				tableEx.SetName(table.Name);
				var colList = new List<IColumn>();
				var constList = new List<IConstraint>();
				foreach (var column in table.TableSchema)
				{
					colList.Add(CreateColumn(column));
					if(column.Relationships != null) {
						constList.AddRange(CreateRelationships(table, column));
					}
				}

				tableEx.DefineColumns(colList);
				tableEx.DefineConstraints(constList);
				_tableList.Add(tableEx);
			}
		}

		/// <summary>
		/// Only PrimaryKey and ForeignKey relationships produce constraints here; any other type,
		/// DataStoreRelation included, is skipped and handled by CreateIntermediateTable instead.
		/// </summary>
		private static IEnumerable<IConstraint> CreateRelationships(TablesTable table, TablesTableColumnSchema column)
		{
			var ret = new List<IConstraint>();
			foreach(var constraint in column.Relationships) {
				switch (constraint.Type) {
					case "PrimaryKey":
						ret.Add(CreatePrimaryKey(column, constraint, table));
						break;
					case "ForeignKey":
						ret.AddRange(CreateForeignKey(table, column, constraint));
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds the column type from Type and Length, e.g. Type varchar with Length 50 gives
		/// varchar(50), and an empty Length gives just varchar; the nullability text NULL or NOT
		/// NULL is passed through SetDefaultValue.
		/// </summary>
		private static IColumn CreateColumn(TablesTableColumnSchema column) {
			var colEx = new Column();
			((IScript)colEx).SetName(column.Name);
			((IColumn)colEx).SetType(String.IsNullOrEmpty(column.Length) ? column.Type : String.Format("{0}({1})", column.Type, column.Length));
			((IColumn)colEx).SetDefaultValue(column.Nullable ? "NULL" : "NOT NULL");
			return colEx;
		}

		/// <summary>
		/// Returns two constraints for one ForeignKey relationship: the foreign key from this
		/// table's column to References.TargetTable and TargetColumn, and a check constraint with
		/// the same name on this table.
		/// </summary>
		private static IEnumerable<IConstraint> CreateForeignKey(TablesTable table, TablesTableColumnSchema column, TablesTableColumnSchemaConstraint constraint)
		{
			var ret = new List<IConstraint>();

			IForeignKeyConstraint conFkEx = new ForeignKey();
			conFkEx.SetName(constraint.Name);
			conFkEx.SetTargetTable(table.Name);
			conFkEx.SetTargetColumn(column.Name);
			conFkEx.SetForeignTable(constraint.References.TargetTable);
			conFkEx.SetForeignColumn(constraint.References.TargetColumn);
			conFkEx.SetConstraintType(ConstraintType.ForeignKey);
			
			ret.Add((IConstraint)conFkEx);

			ICheckConstraint conFkCkEx = new CheckConstraint();
			conFkCkEx.SetName(constraint.Name);
			conFkCkEx.SetTargetTable(table.Name);
			conFkCkEx.SetConstraintType(ConstraintType.CheckConstraint);

			ret.Add((IConstraint)conFkCkEx);

			return ret;
		}

		/// <summary>
		/// Builds a primary key on a single column; a table with PrimaryKey relationships on
		/// several columns gets one such constraint per column.
		/// </summary>
		private static IConstraint CreatePrimaryKey(TablesTableColumnSchema column, TablesTableColumnSchemaConstraint constraint, TablesTable table) {
			PrimaryKeyUtil conPkEx = new PrimaryKeyUtil();
			((IConstraint)conPkEx).SetTargetTable(table.Name);
			((IScript)conPkEx).SetName(constraint.Name);
			((IPrimaryKeyConstraint)conPkEx).SetIsClustered(constraint.IsClustered);
			((IPrimaryKeyConstraint)conPkEx).SetTargetColumn(column.Name);
			((IPrimaryKeyConstraint)conPkEx).SetIsAsc(constraint.IsAsc);
			((IConstraint)conPkEx).SetConstraintType(ConstraintType.PrimaryKey);
			return conPkEx;
		}

		/// <summary>
		/// Walks every column relationship and, for each DataStoreRelation, appends one join table
		/// and one fill query; both lists are recreated on each call.
		/// </summary>
		private void CreateIntermediateTable()
		{
			_joinTableList = new List<ITable>();
			_genericExtract = new List<IGenericExtractData>();
			foreach (var table in _tables.Table)
			{
				foreach(var column in table.TableSchema) {
					if (column.Relationships == null) continue;
					foreach(var constraint in column.Relationships) {
						switch (constraint.Type)
						{
							case "DataStoreRelation":
								CreateIntermediateTableSchema(column, table, constraint);
								break;
						}
					}
				}
			}
		}

		private void CreateIntermediateTableSchema(TablesTableColumnSchema column, TablesTable table, TablesTableColumnSchemaConstraint constraint) {
			ITable tableEx = new Table();
			// Join table name is prefix plus table plus target table, e.g. table Orders related to
			// Customers gives IntOrdersCustomers.
			tableEx.SetName(String.Format("{0}{1}{2}", IntermediatePrefix, table.Name, constraint.TargetTable));
			var colList = new List<IColumn>();

			IColumn colOne = new Column();
			// The first column holds the extracted target value and the second the source column
			// value, both NOT NULL; the second takes column.Type without any Length.
			colOne.SetName(String.Format("{0}{1}", constraint.TargetTable, constraint.TargetColumnToExtract));
			colOne.SetType(constraint.TargetColumnType);
			colOne.SetDefaultValue("NOT NULL");

			colList.Add(colOne);

			IColumn colTwo = new Column();
			colTwo.SetName(String.Format("{0}{1}", table.Name, column.Name));
			colTwo.SetType(column.Type);
			colTwo.SetDefaultValue("NOT NULL");

			colList.Add(colTwo);

			tableEx.DefineColumns(colList);
			_joinTableList.Add(tableEx);

			IGenericExtractData dataEx = new GenericTableScript();

			dataEx.SetFullExtractQuery(GetFullExtractMethod(column, table, constraint));
			_genericExtract.Add(dataEx);
		}

		private static string GetFullExtractMethod(TablesTableColumnSchema column,
		                                           TablesTable table,
		                                           TablesTableColumnSchemaConstraint constraint) {
			// With table Orders, column CustomerCode, TargetTable Customers, TargetColumnToExtract
			// Id, TableColumnMatch CustCode and TargetColumnMatch Code, this yields INSERT INTO
			// IntOrdersCustomers (CustomersId, OrdersCustomerCode) SELECT Customers.Id,
			// Orders.CustomerCode FROM Orders INNER JOIN Customers ON Orders.CustCode =
			// Customers.Code.
			return String.Format("INSERT INTO {0} ({1}, {2}) SELECT " +
			                     " {6}.{7}," +
			                     " {3}.{4} FROM {3} INNER JOIN {6} " +
			                     " ON {3}.{5} = {6}.{8} ",
			                     String.Format("{0}{1}{2}", IntermediatePrefix, table.Name, constraint.TargetTable),
			                     String.Format("{0}{1}", constraint.TargetTable, constraint.TargetColumnToExtract),
			                     String.Format("{0}{1}", table.Name, column.Name),
			                     table.Name, column.Name, constraint.TableColumnMatch, constraint.TargetTable, constraint.TargetColumnToExtract, constraint.TargetColumnMatch);
		}


		/// <summary>
		/// Runs each table's full-extract script file against the target, one file per table in XML
		/// order, each sent as a single query.
		/// </summary>
		private void LoadFullExtractionScripts(CConfiguration target)
		{
			foreach (var table in _tables.Table)
			{
				ExecuteSingleQuery(target, LoadFile(table));
			}
		}

		/// <summary>
		/// Reads the file named by ExtractScripts.FullExtract.FileName line by line; AppendLine
		/// puts Environment.NewLine after every line, including the last.
		/// </summary>
		private static string LoadFile(TablesTable table)
		{
			var sb = new StringBuilder();
			using (var reader = new StreamReader(table.ExtractScripts.FullExtract.FileName))
			{
				string str;
				while ((str = reader.ReadLine()) != null)
				{
					sb.AppendLine(str);
				}
			}
			return sb.ToString();
		}
		#region Implementation of IExtendData

		/// <summary>
		/// Replaces _tables with the tables deserialized from the XML file at path; FileMode.Open
		/// throws if the file does not exist.
		/// </summary>
		public void LoadSchema(string path) {
			using(var stream = new FileStream(path, FileMode.Open)) {
				using(var reader = XmlReader.Create(stream)) {
					var serializer = new XmlSerializer(typeof(Tables));
					_tables = serializer.Deserialize(reader) as Tables;
				}
			}
		}

		/// <summary>
		/// For each table, its create script runs before its own constraints.
		/// </summary>
		public void CreateSchema(CConfiguration target) {
			CreateTables();
			foreach (var extract in _tableList)
			{
				ExecuteSingleQuery(target, extract.GetCreateScript());
				foreach (var constraint in extract.GetConstraintList())
				{
					ExecuteSingleQuery(target, constraint);
				}
			}
		}

		/// <summary>
		/// Must run before ExecuteFullExtract, since this is what fills _genericExtract with the
		/// join-table inserts.
		/// </summary>
		public void CreateRelationWithDataStore(CConfiguration target)
		{
			CreateIntermediateTable();
			foreach (var intermediateExtract in _joinTableList)
			{
				ExecuteSingleQuery(target, intermediateExtract.GetCreateScript());
			}
		}

		/// <summary>
		/// Runs all full-extract script files first, then the join-table inserts queued by
		/// CreateRelationWithDataStore.
		/// </summary>
		public void ExecuteFullExtract(CConfiguration source, CConfiguration target) {
			LoadFullExtractionScripts(target);
			foreach (var extractEx in _genericExtract)
			{
				ExecuteSingleQuery(target, extractEx.GetFullExtractQuery());
			}
		}

		public void ExectuteIncrementalExtract(CConfiguration source, CConfiguration target) {}

		public void ExecutePostProcess(CConfiguration source, CConfiguration target) {}

		#endregion 
	}
}
