using System.Collections;

namespace PrireNor.Web.Interfaces.ContextManager
{
	/// <summary>
	/// Defines the data of a scope.
	/// </summary>
	public interface IScopeDefinition
	{
		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <returns></returns>
		int getId();
		
		/// <summary>
		/// Gets the application.
		/// </summary>
		/// <returns></returns>
		string getApplication();
		
		/// <summary>
		/// Gets the id workflow.
		/// </summary>
		/// <returns></returns>
		int getIdWorkflow();
		
		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <returns></returns>
		ArrayList getItems();
		
	}
}
