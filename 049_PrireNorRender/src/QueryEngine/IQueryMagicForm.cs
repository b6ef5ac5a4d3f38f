namespace PrireNor.Web.Interfaces.QueryEngine.Model
{
	/// <summary>The query form renderer (CQueryMagicForm) as the query pages (042's CQuery) get it.</summary>
	public interface IQueryMagicForm
	{
	}
}
