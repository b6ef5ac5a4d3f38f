/*
 * Abstract entity for the WfCaseAbortReason data table, pairing a case id, marked as the Id type
 * column, with a required abort reason text.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Data
{
	[TableAttribute("WfCaseAbortReason", TableContentType.Data)]
	public abstract class CaseAbortReason
	{
		[ColumnAttribute("idCase", CanBeNull=false)]
		[TypeColumnAttribute("Id")]
		public abstract int idCase{get;set;}

		[ColumnAttribute("abortReason", CanBeNull=false)]
		public abstract string abortReason{get;set;}
	}
}
