/*
 * Base for dimension extractors that builds SQL Server DDL and update text against the table named
 * by DimName. The helpers only return strings for callers to run, and every argument is inserted
 * verbatim.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	public abstract class DimensionBase : ExtractBase
	{
		protected abstract string DimName { get; }

		/// <summary>
		/// Yields UPDATE dim SET target = src.col FROM src WHERE sourceCondition = targetCondition;
		/// the two condition arguments appear in reverse order in the WHERE clause.
		/// </summary>
		protected string UpdateTable(string targetColumnName, string targetColumnNameCondition, string sourceTable, string sourceColumnName, string sourceColumnNameCondition)
		{
			return string.Format(
				"UPDATE {0} " +
				"SET {1} = {2}.{3} " +
				"FROM {2} " +
				" WHERE {4} = {5}",
				DimName,
				targetColumnName,
				sourceTable,
				sourceColumnName,
				sourceColumnNameCondition,
				targetColumnNameCondition);
		}

		protected string AddColumnScript(string newColumnName, string newColumnType, string defaultValue)
		{
			return
				string.Format(
					"ALTER TABLE {0} ADD {1} {2} {3} " +
					" ",
					DimName,
					newColumnName,
					newColumnType,
					defaultValue);
		}

		protected string AddConstraintScript(string targetTableColumn, string newConstraintName, string columnForeignKey)
		{
			// The constrained table and the referenced table are both DimName, so the foreign key
			// points back into the dimension itself.
			return
				string.Format(
					"ALTER TABLE {0} WITH CHECK ADD " +
					" CONSTRAINT {1} FOREIGN KEY({2})" +
					" REFERENCES {0} ({3}) ", DimName, newConstraintName, columnForeignKey, targetTableColumn);
		}

		protected string CheckConstraintScript(string newConstraintName)
		{
			return string.Format(
				"ALTER TABLE {0} CHECK CONSTRAINT {1}",
				DimName,
				newConstraintName);
		}

		protected virtual void ExtendDimension(ConfigurationService target)
		{
		}
	}
}
