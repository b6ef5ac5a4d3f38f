/*
 * Long-backed task-state filter for queries, with ALL at zero as in QueryCaseState.
 */
namespace PrireNor.Defs
{
	public enum QueryTaskState : long
	{
		ALL=0L,
		Expired=1L,
		ExpiresToday=2L,
		ExpiresInTheFuture=7L
	}
}
