/*
 * Base for staging tables: subclasses define the name and how to create, fill and post-process the
 * table, and DeleteStageTable drops it on the target.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	internal abstract class StageTableBase : ExtractBase, IStageTable
	{
		protected abstract string TableName { get; }

		public abstract void CreateStageTable(CConfiguration target);

		public abstract void FillStageTable(CConfiguration source, CConfiguration target);

		public abstract void PostProcess(CConfiguration source, CConfiguration target);

		static string DeleteTable(string tableName)
		{
			// Drops the table only when one of that name exists in any schema, so deleting an
			// absent table is not an error.
			return string.Format(
				"IF ( EXISTS (SELECT * " +
				"FROM   INFORMATION_SCHEMA.tables " +
				"WHERE  Table_name = '{0}') ) " +
				" BEGIN " +
				"   DROP TABLE {0} " +
				"END ", tableName);
		}

		public void DeleteStageTable(CConfiguration target)
		{
			ExecuteSingleQuery(target, DeleteTable(this.TableName));
		}
	}
}
