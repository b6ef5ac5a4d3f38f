/*
 * Base for extract steps that recreate a database function named by FunctionName. RecreateFunction
 * stores the target, drops the function on the source if it exists, and then calls the subclass
 * CreateFunction on the source.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
	public abstract class FunctionBase : ExtractBase, IFunction
	{
		protected abstract string FunctionName { get; }

		public abstract void CreateFunction(CConfiguration source);

		private CConfiguration _target;

		protected CConfiguration Target
		{
			get { return this._target; }
			set { this._target = value; }
		}

		private string DeleteFunction(string functionName)
		{
			// Drops only objects of the scalar, inline, table-valued and CLR function types, so a
			// missing function is not an error.
			return string.Format("IF EXISTS (SELECT *   FROM   SYS.objects   WHERE  Object_id = Object_id(N'{0}')   AND " +
			                     "Type IN ( N'FN', N'IF', N'TF', N'FS', N'FT' )) " +
			                     "DROP FUNCTION {0}", functionName);
		}

		public void DeleteFunction(CConfiguration source)
		{
			ExecuteSingleQuery(source, DeleteFunction(FunctionName));
		}

		public void RecreateFunction(CConfiguration source, CConfiguration target)
		{
			this.Target = target;
			DeleteFunction(source);
			CreateFunction(source);
		}
	}
}
