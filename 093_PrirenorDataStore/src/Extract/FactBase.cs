/*
 * Base for fact extractors that builds and runs SQL Server statements on the table named by
 * FactName. Disabling constraints, truncating and re-enabling each run in their own transaction,
 * so any load placed between DisableConstraints and EnableConstraints is checked only when the
 * constraints are switched back on.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	public abstract class FactBase : ExtractBase
	{
		protected abstract string FactName { get; }

		private string _baseDate;

		/// <summary>
		/// Establece la fecha límite para lectura de datos de la tabla de dimensiones.
		/// </summary>
		public string BaseDate
		{
			get { return this._baseDate; }
			set { this._baseDate = value; }
		}

		private string GetDisableConstraints()
		{
			return string.Format("ALTER TABLE {0} NOCHECK CONSTRAINT ALL ", FactName);
		}

		private string GetEnableConstraints()
		{
			// WITH CHECK CHECK re-enables every constraint and validates existing rows, so the
			// statement fails if the loaded data breaks any of them.
			return string.Format(
				"ALTER TABLE {0} " +
				"   with check check CONSTRAINT ALL",
				FactName);
		}

		private string GetTruncateFactTable()
		{
			return string.Format("TRUNCATE TABLE {0}", FactName);
		}

		protected void DisableConstraints(CConfiguration target)
		{
			ExecuteSingleQuery(target, GetDisableConstraints());
		}

		protected void EnableConstraints(CConfiguration target)
		{
			ExecuteSingleQuery(target, GetEnableConstraints());
		}

		protected void TruncateTable(CConfiguration target)
		{
			ExecuteSingleQuery(target, GetTruncateFactTable());
		}

		/// <summary>
		/// Same shape as the dimension version, with the condition arguments in reverse order in
		/// the WHERE clause.
		/// </summary>
		protected string UpdateTable(string targetColumnName, string targetColumnNameCondition, string sourceTable, string sourceColumnName, string sourceColumnNameCondition)
		{
			return string.Format(
				"UPDATE {0} " +
				"SET {1} = {2}.{3} " +
				"FROM {2} " +
				" WHERE {4} = {5}",
				FactName,
				targetColumnName,
				sourceTable,
				sourceColumnName,
				sourceColumnNameCondition,
				targetColumnNameCondition);
		}
	}
}
